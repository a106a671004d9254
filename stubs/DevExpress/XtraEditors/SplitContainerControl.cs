// Ersatz für DevExpress.XtraEditors.SplitContainerControl: geteilter Bereich über einem WinForms-SplitContainer;
// Panel1/Panel2 sind eigene Panels in dessen Hälften.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public enum SplitCollapsePanel
    {
        None,
        Panel1,
        Panel2
    }

    public enum SplitFixedPanel
    {
        None,
        Panel1,
        Panel2
    }

    public enum SplitPanelVisibility
    {
        Both,
        Panel1,
        Panel2
    }

    public class SplitGroupPanelCollapsedEventArgs : EventArgs
    {
        public SplitGroupPanelCollapsedEventArgs(SplitGroupPanel panel, bool collapsed)
        {
            Panel = panel;
            Collapsed = collapsed;
        }

        public SplitGroupPanel Panel { get; }
        public bool Collapsed { get; }
    }

    public delegate void SplitGroupPanelCollapsedEventHandler(object sender, SplitGroupPanelCollapsedEventArgs e);

    /// <summary>Eine Hälfte des geteilten Bereichs.</summary>
    public class SplitGroupPanel : Panel, ISupportInitialize
    {
        public int MinSize { get; set; }
        /// <summary>
        /// Only stored in this stub and never read, so no caption is drawn; in DevExpress, a
        /// SplitGroupPanel with ShowCaption set to true shows a caption.
        /// </summary>
        public bool ShowCaption { get; set; }
        /// <summary>
        /// Kept but never applied here; in DevExpress the panel's Appearance settings change how it
        /// is painted.
        /// </summary>
        public DevExpress.Utils.AppearanceObject Appearance { get; } = new DevExpress.Utils.AppearanceObject();

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class SplitContainerControl : Control, ISupportInitialize
    {
        private readonly SplitContainer _teiler = new SplitContainer { Dock = DockStyle.Fill };
        private SplitCollapsePanel _collapsePanel;
        private bool _collapsed;
        private int _splitterPosition = 100;
        private SplitFixedPanel _fixedPanel = SplitFixedPanel.Panel1;
        private SplitPanelVisibility _panelVisibility;

        public event SplitGroupPanelCollapsedEventHandler SplitGroupPanelCollapsed;
        public event EventHandler SplitterPositionChanged;
        public event EventHandler SplitterMoved;

        public SplitContainerControl()
        {
            Panel1 = new SplitGroupPanel { Dock = DockStyle.Fill };
            Panel2 = new SplitGroupPanel { Dock = DockStyle.Fill };
            _teiler.Panel1.Controls.Add(Panel1);
            _teiler.Panel2.Controls.Add(Panel2);
            _teiler.Orientation = Orientation.Vertical;
            _teiler.SplitterMoved += (s, e) =>
            {
                _splitterPosition = PositionAusTeiler();
                SplitterMoved?.Invoke(this, EventArgs.Empty);
                SplitterPositionChanged?.Invoke(this, EventArgs.Empty);
            };
            Controls.Add(_teiler);
            Size = new Size(400, 300);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public SplitGroupPanel Panel1 { get; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public SplitGroupPanel Panel2 { get; }

        /// <summary>true: Panel1 links, Panel2 rechts; false: übereinander.</summary>
        public bool Horizontal
        {
            get { return _teiler.Orientation == Orientation.Vertical; }
            set { _teiler.Orientation = value ? Orientation.Vertical : Orientation.Horizontal; PositionAnwenden(); }
        }

        public bool IsSplitterFixed
        {
            get { return _teiler.IsSplitterFixed; }
            set { _teiler.IsSplitterFixed = value; }
        }

        public SplitFixedPanel FixedPanel
        {
            get { return _fixedPanel; }
            set
            {
                _fixedPanel = value;
                _teiler.FixedPanel = value == SplitFixedPanel.Panel1 ? System.Windows.Forms.FixedPanel.Panel1 : value == SplitFixedPanel.Panel2 ? System.Windows.Forms.FixedPanel.Panel2 : System.Windows.Forms.FixedPanel.None;
                PositionAnwenden();
            }
        }

        /// <summary>Breite (oder Höhe) des festen Panels; bei FixedPanel.Panel2 von der rechten/unteren Kante gemessen.</summary>
        public int SplitterPosition
        {
            get { return _splitterPosition; }
            set
            {
                _splitterPosition = value;
                PositionAnwenden();
                SplitterPositionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public int SplitterWidth
        {
            get { return _teiler.SplitterWidth; }
            set { _teiler.SplitterWidth = Math.Max(1, value); }
        }

        public SplitCollapsePanel CollapsePanel
        {
            get { return _collapsePanel; }
            set { _collapsePanel = value; }
        }

        public bool Collapsed
        {
            get { return _collapsed; }
            set
            {
                if (_collapsed == value)
                    return;
                _collapsed = value;
                SichtbarkeitAnwenden();
                var panel = _collapsePanel == SplitCollapsePanel.Panel2 ? Panel2 : Panel1;
                SplitGroupPanelCollapsed?.Invoke(this, new SplitGroupPanelCollapsedEventArgs(panel, value));
            }
        }

        public SplitPanelVisibility PanelVisibility
        {
            get { return _panelVisibility; }
            set { _panelVisibility = value; SichtbarkeitAnwenden(); }
        }

        /// <summary>
        /// ShowCaption, ShowSplitGlyph, AlwaysScrollActiveControlIntoView, LookAndFeel and
        /// Appearance are only stored and are not read anywhere in this class. DevExpress uses such
        /// settings when it paints and scrolls the control.
        /// </summary>
        public bool ShowCaption { get; set; }
        public bool ShowSplitGlyph { get; set; }
        public bool AlwaysScrollActiveControlIntoView { get; set; }
        public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new DevExpress.LookAndFeel.UserLookAndFeel();
        public DevExpress.Utils.AppearanceObject Appearance { get; } = new DevExpress.Utils.AppearanceObject();

        private int Gesamt => Horizontal ? _teiler.Width : _teiler.Height;

        private int PositionAusTeiler()
        {
            if (_fixedPanel == SplitFixedPanel.Panel2)
                return Gesamt - _teiler.SplitterDistance - _teiler.SplitterWidth;
            return _teiler.SplitterDistance;
        }

        private void PositionAnwenden()
        {
            int gesamt = Gesamt;
            if (gesamt <= _teiler.SplitterWidth)
                return;
            int abstand = _fixedPanel == SplitFixedPanel.Panel2 ? gesamt - _splitterPosition - _teiler.SplitterWidth : _splitterPosition;
            abstand = Math.Max(_teiler.Panel1MinSize, Math.Min(gesamt - _teiler.SplitterWidth - _teiler.Panel2MinSize, abstand));
            if (abstand > 0)
            {
                try { _teiler.SplitterDistance = abstand; }
                catch (InvalidOperationException) { }
                catch (ArgumentException) { }
            }
        }

        private void SichtbarkeitAnwenden()
        {
            bool eins = _panelVisibility != SplitPanelVisibility.Panel2 && !(_collapsed && _collapsePanel == SplitCollapsePanel.Panel1);
            bool zwei = _panelVisibility != SplitPanelVisibility.Panel1 && !(_collapsed && _collapsePanel == SplitCollapsePanel.Panel2);
            _teiler.Panel1Collapsed = !eins && zwei;
            _teiler.Panel2Collapsed = !zwei && eins;
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            PositionAnwenden();
        }

        public SplitGroupPanel GetPanel(int index) => index == 1 ? Panel1 : Panel2;

        public void SetPanelCollapsed(bool collapsed) => Collapsed = collapsed;

        public void BeginInit() { }
        public void EndInit() { PositionAnwenden(); }
    }
}
