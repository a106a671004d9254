/*
 * Lets the user pick a single date or ask for it to be cleared. The caller sets EinDatum, which
 * Load preselects after restoring the stored window position and translating the texts. On any
 * close the position is saved again. Unless the dialog was cancelled, AusDatum and AusLeeren then
 * take the calendar selection and the checkbox state.
 */
using System;
using System.Windows.Forms;

namespace syneVo
{
    public partial class FormKalender : Form
    {
        public FormHaupt m_FormHaupt = null;
        public DateTime EinDatum
        {
            get; set;
        }
        public DateTime AusDatum
        {
            get; set;
        }
        public bool AusLeeren
        {
            get; set;
        }

        public FormKalender(FormHaupt formHaupt)
        {
            InitializeComponent();

            m_FormHaupt = formHaupt;

            Font = formHaupt.Font;      //  aktuelle Schriftgröße
        }

        private SYVELIO.Dolmetscher m_Dol;

        private void FormKalender_Load(object sender, EventArgs e)
        {
            DiensteAllgemein.FormPositionLesen(this, m_FormHaupt.m_DBParaKunde);
            // A stored position of (-1,-1) makes the dialog centre itself over its parent instead.
            if (this.Location == new System.Drawing.Point(-1, -1))
                this.CenterToParent();

            pictureBox1.Visible = false;
            m_Dol = m_FormHaupt.m_Dol;
            Text = m_Dol.Ueb("UDV", Text);
            cbLeeren.Text = m_Dol.Ueb("UDV", cbLeeren.Text);
            Kalender.SetDate(EinDatum);
        }

        private void FormKalender_FormClosing(object sender, FormClosingEventArgs e)
        {
            DiensteAllgemein.FormPositionSchreiben(this, m_FormHaupt.m_DBParaKunde);
            if (DialogResult == DialogResult.Cancel) return;
            AusLeeren = cbLeeren.Checked;
            AusDatum = Kalender.SelectionEnd;
        }
    }
}
