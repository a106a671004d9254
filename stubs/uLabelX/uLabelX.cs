// Ersatz für iGreen.Controls.uControls.uLabelX: ein Label, das den Rahmen (Farbe, Strichart, Breite) selbst zeichnet.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace iGreen.Controls.uControls.uLabelX.Common
{
    public enum BorderStyles
    {
        None,
        NoBorder,
        Rectangle
    }
}

namespace iGreen.Controls.uControls.uLabelX
{
    using iGreen.Controls.uControls.uLabelX.Common;

    public class uLabelX : Label
    {
        private Color m_BorderColor = Color.Black;
        private DashStyle m_BorderDashStyle = DashStyle.Solid;
        private BorderStyles m_BorderStyle = BorderStyles.None;
        private float m_BorderWidth = 1F;

        public Color BorderColor
        {
            get { return m_BorderColor; }
            set { m_BorderColor = value; Invalidate(); }
        }

        public DashStyle BorderDashStyle
        {
            get { return m_BorderDashStyle; }
            set { m_BorderDashStyle = value; Invalidate(); }
        }

        public new BorderStyles BorderStyle
        {
            get { return m_BorderStyle; }
            set { m_BorderStyle = value; Invalidate(); }
        }

        public float BorderWidth
        {
            get { return m_BorderWidth; }
            set { m_BorderWidth = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (m_BorderStyle == BorderStyles.None || m_BorderStyle == BorderStyles.NoBorder || m_BorderWidth <= 0)
                return;
            using (Pen stift = new Pen(m_BorderColor, m_BorderWidth) { DashStyle = m_BorderDashStyle })
            {
                e.Graphics.DrawRectangle(stift, 0, 0, Width - 1, Height - 1);
            }
        }
    }
}
