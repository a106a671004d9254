// Ersatz für DevExpress.XtraEditors.BreadCrumbEdit: Pfadauswahl in einem Knotenbaum. Das Feld zeigt den Pfad;
// die Liste bietet den übergeordneten Pfad und die Kindknoten des gewählten Knotens an (bei PopulateOnDemand über
// QueryChildNodes nachgeladen). Ein Pfad, zu dem es keinen Knoten gibt, wird über ValidatePath geprüft.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public enum BreadCrumbMode
    {
        Default,
        Edit,
        Hyperlinks
    }

    public enum BreadCrumbValidatePathResult
    {
        Valid,
        Rejected,
        CreateNodes
    }

    /// <summary>Knoten des Pfadbaums.</summary>
    public class BreadCrumbNode
    {
        public BreadCrumbNode()
        {
            ChildNodes = new BreadCrumbNodeCollection(this);
        }

        public BreadCrumbNode(string caption, object value) : this()
        {
            Caption = caption;
            Value = value;
        }

        public BreadCrumbNode(string caption, object value, bool populateOnDemand) : this(caption, value)
        {
            PopulateOnDemand = populateOnDemand;
        }

        public string Caption { get; set; }
        public object Value { get; set; }
        public bool PopulateOnDemand { get; set; }
        public bool Persistent { get; set; }
        public object Tag { get; set; }
        public BreadCrumbNodeCollection ChildNodes { get; }
        public BreadCrumbNode Parent { get; internal set; }
        internal RepositoryItemBreadCrumbEdit Eigentuemer { get; set; }
        internal bool Geladen { get; set; }

        private RepositoryItemBreadCrumbEdit Einstellungen => Eigentuemer ?? Parent?.Einstellungen;

        /// <summary>Die Werte (sonst Beschriftungen) vom Wurzelknoten bis hier, mit PathSeparator verbunden.</summary>
        public string Path
        {
            get
            {
                string teil = Value?.ToString() ?? Caption;
                if (Parent == null)
                    return teil;
                return Parent.Path + (Einstellungen?.PathSeparator ?? "\\") + teil;
            }
        }

        public override string ToString() => Caption;
    }

    public class BreadCrumbNodeCollection : List<BreadCrumbNode>
    {
        private readonly BreadCrumbNode _eltern;
        internal RepositoryItemBreadCrumbEdit Eigentuemer { get; set; }

        internal BreadCrumbNodeCollection(BreadCrumbNode eltern)
        {
            _eltern = eltern;
        }

        public new void Add(BreadCrumbNode knoten)
        {
            knoten.Parent = _eltern;
            if (_eltern == null)
                knoten.Eigentuemer = Eigentuemer;
            base.Add(knoten);
        }

        public new void AddRange(IEnumerable<BreadCrumbNode> knoten)
        {
            foreach (var k in knoten)
                Add(k);
        }
    }

    public class BreadCrumbNewNodeAddingEventArgs : EventArgs
    {
        public BreadCrumbNewNodeAddingEventArgs(BreadCrumbNode node)
        {
            Node = node;
        }

        public BreadCrumbNode Node { get; }
    }

    public class BreadCrumbQueryChildNodesEventArgs : EventArgs
    {
        public BreadCrumbQueryChildNodesEventArgs(BreadCrumbNode node)
        {
            Node = node;
        }

        public BreadCrumbNode Node { get; }
    }

    public class BreadCrumbValidatePathEventArgs : EventArgs
    {
        public BreadCrumbValidatePathEventArgs(string path)
        {
            Path = path;
        }

        public string Path { get; }
        public BreadCrumbValidatePathResult ValidationResult { get; set; } = BreadCrumbValidatePathResult.Valid;
    }

    public class BreadCrumbSelectedNodeChangedEventArgs : EventArgs
    {
        public BreadCrumbSelectedNodeChangedEventArgs(BreadCrumbNode oldNode, BreadCrumbNode newNode)
        {
            OldNode = oldNode;
            NewNode = newNode;
        }

        public BreadCrumbNode OldNode { get; }
        public BreadCrumbNode NewNode { get; }
    }

    public delegate void BreadCrumbNewNodeAddingEventHandler(object sender, BreadCrumbNewNodeAddingEventArgs e);
    public delegate void BreadCrumbQueryChildNodesEventHandler(object sender, BreadCrumbQueryChildNodesEventArgs e);
    public delegate void BreadCrumbValidatePathEventHandler(object sender, BreadCrumbValidatePathEventArgs e);
    public delegate void BreadCrumbSelectedNodeChangedEventHandler(object sender, BreadCrumbSelectedNodeChangedEventArgs e);
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemBreadCrumbEdit : RepositoryItemPopupBase
    {
        private BreadCrumbMode _modus = BreadCrumbMode.Default;

        public event BreadCrumbNewNodeAddingEventHandler NewNodeAdding;
        public event BreadCrumbQueryChildNodesEventHandler QueryChildNodes;
        public event BreadCrumbValidatePathEventHandler ValidatePath;
        public event BreadCrumbSelectedNodeChangedEventHandler SelectedNodeChanged;

        public RepositoryItemBreadCrumbEdit()
        {
            Nodes = new BreadCrumbNodeCollection(null) { Eigentuemer = this };
        }

        public BreadCrumbNodeCollection Nodes { get; }
        public string PathSeparator { get; set; } = "\\";
        public int DropDownRows { get; set; } = 7;
        public bool ShowHistory { get; set; }

        /// <summary>
        /// The mode changes nothing in this stub, since the editor is always an editable combo box
        /// showing the path text. DevExpress shows the path as separate node segments outside Edit
        /// mode.
        /// </summary>
        public BreadCrumbMode BreadCrumbMode
        {
            get { return _modus; }
            set
            {
                if (_modus == value)
                    return;
                _modus = value;
                OnPropertiesChanged();
            }
        }

        /// <summary>Lädt die Kindknoten eines Knotens einmal nach (PopulateOnDemand über QueryChildNodes).</summary>
        internal void KinderLaden(object sender, BreadCrumbNode knoten)
        {
            if (!knoten.PopulateOnDemand || knoten.Geladen)
                return;
            knoten.Geladen = true;
            QueryChildNodes?.Invoke(sender, new BreadCrumbQueryChildNodesEventArgs(knoten));
            foreach (var kind in knoten.ChildNodes)
                NewNodeAdding?.Invoke(sender, new BreadCrumbNewNodeAddingEventArgs(kind));
        }

        internal bool PfadPruefen(object sender, string pfad)
        {
            if (ValidatePath == null)
                return true;
            var e = new BreadCrumbValidatePathEventArgs(pfad);
            ValidatePath(sender, e);
            return e.ValidationResult != BreadCrumbValidatePathResult.Rejected;
        }

        internal void MeldeKnoten(object sender, BreadCrumbNode alt, BreadCrumbNode neu)
        {
            SelectedNodeChanged?.Invoke(sender, new BreadCrumbSelectedNodeChangedEventArgs(alt, neu));
        }

        internal void MeldeNeu(object sender, BreadCrumbNode knoten)
        {
            NewNodeAdding?.Invoke(sender, new BreadCrumbNewNodeAddingEventArgs(knoten));
        }
    }
}

namespace DevExpress.XtraEditors
{
    public class BreadCrumbEdit : PopupBaseEdit
    {
        private BreadCrumbNode _knoten;
        private bool _fuellt;

        protected override Control ErzeugeInnen()
        {
            var combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDown };
            combo.DropDown += (s, e) => ListeFuellen();
            combo.SelectionChangeCommitted += (s, e) =>
            {
                if (combo.SelectedItem != null)
                    Path = combo.SelectedItem.ToString();
            };
            combo.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter)
                    Path = combo.Text;
            };
            combo.Leave += (s, e) =>
            {
                if (combo.Text != Path)
                    Path = combo.Text;
            };
            return combo;
        }

        protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemBreadCrumbEdit();

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new RepositoryItemBreadCrumbEdit Properties => (RepositoryItemBreadCrumbEdit)base.Properties;

        private ComboBox ComboBox => (ComboBox)Innen;

        public BreadCrumbNode SelectedNode
        {
            get { return _knoten; }
            set { KnotenSetzen(value); }
        }

        public object SelectedItem => _knoten;

        /// <summary>Der Pfad des gewählten Knotens; ein gesetzter Pfad wird Knoten für Knoten gesucht, über ValidatePath
        /// geprüft nur, wenn es keinen Knoten mit diesem Pfad gibt.</summary>
        public string Path
        {
            get { return _knoten?.Path ?? string.Empty; }
            set
            {
                var knoten = string.IsNullOrEmpty(value) ? null : Suchen(value);
                if (knoten != null)
                    KnotenSetzen(knoten);
                else
                {
                    if (!string.IsNullOrEmpty(value))
                        Properties.PfadPruefen(this, value);
                    ComboBox.Text = Path;
                }
            }
        }

        private BreadCrumbNode Suchen(string pfad)
        {
            var teile = pfad.Split(new[] { Properties.PathSeparator }, StringSplitOptions.None);
            IList<BreadCrumbNode> ebene = Properties.Nodes;
            BreadCrumbNode gefunden = null;
            foreach (var teil in teile)
            {
                gefunden = ebene.FirstOrDefault(k => (k.Value?.ToString() ?? k.Caption) == teil || k.Caption == teil);
                if (gefunden == null)
                    return null;
                Properties.KinderLaden(this, gefunden);
                ebene = gefunden.ChildNodes;
            }
            return gefunden;
        }

        private void KnotenSetzen(BreadCrumbNode knoten)
        {
            var alt = _knoten;
            _knoten = knoten;
            if (knoten != null)
                Properties.KinderLaden(this, knoten);
            _fuellt = true;
            ComboBox.Text = Path;
            _fuellt = false;
            WertSetzen(Path, false);
            if (alt != knoten)
                Properties.MeldeKnoten(this, alt, knoten);
        }

        /// <summary>Die Liste: übergeordneter Pfad und die Pfade der Kindknoten.</summary>
        private void ListeFuellen()
        {
            AufklappenMelden();
            ComboBox.Items.Clear();
            if (_knoten == null)
            {
                foreach (var wurzel in Properties.Nodes)
                    ComboBox.Items.Add(wurzel.Path);
                return;
            }
            if (_knoten.Parent != null)
                ComboBox.Items.Add(_knoten.Parent.Path);
            Properties.KinderLaden(this, _knoten);
            foreach (var kind in _knoten.ChildNodes)
                ComboBox.Items.Add(kind.Path);
            ComboBox.MaxDropDownItems = Math.Max(1, Math.Min(100, Properties.DropDownRows));
        }

        protected override void InnenTextGeaendert()
        {
            if (!_fuellt)
                OnTextChanged(EventArgs.Empty);
        }

        protected override void WertAnzeigen() { }
    }
}
