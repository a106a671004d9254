/*
 * Opens a non-modal window with a month calendar (one day selectable, week numbers shown) and an
 * OK button below it. The layout is set only once the window is shown, when the calendar has its
 * real size, and the OK click handler takes over from there.
 */
using System;

namespace PrjObviro
{
    public partial class BaustellenExcelExport
    {
        /// <summary>
        /// Lays out around the calendar's actual size with 20-pixel margins: a 227×162 calendar
        /// puts the button at y=192, and the client area becomes 267×237.
        /// </summary>
        private void Groesse(object sender, System.EventArgs e)
        {
            m_mcKW.Location = new System.Drawing.Point(20, 20);
            m_btnOK.Location = new System.Drawing.Point(m_mcKW.Location.X, m_mcKW.Location.Y + m_mcKW.Height + 10);
            m_btnOK.Width = m_mcKW.Width;
            m_FormKW.ClientSize = new System.Drawing.Size(2 * m_mcKW.Location.X + m_mcKW.Width, m_btnOK.Location.Y + m_btnOK.Height + 20);
            m_FormKW.MinimumSize = new System.Drawing.Size(100, 50);
        }


        public bool Ausfuehren()
        {
            DateTime akt = DateTime.Now;

            Kalenderwoche(akt);

            m_FormKW = new System.Windows.Forms.Form();
            m_FormKW.Shown += Groesse;
            m_FormKW.Text = "";

            m_mcKW = new System.Windows.Forms.MonthCalendar();
            m_mcKW.ShowToday = true;
            m_mcKW.ShowTodayCircle = true;
            m_mcKW.ShowWeekNumbers = true;
            m_mcKW.MaxSelectionCount = 1;
            m_mcKW.Dock = System.Windows.Forms.DockStyle.None;

            m_FormKW.Controls.Add(m_mcKW);

            m_btnOK = new System.Windows.Forms.Button();
            m_btnOK.Height = 25;
            m_btnOK.Text = "OK";
            m_btnOK.Click += m_btnOK_Click;

            m_FormKW.Controls.Add(m_btnOK);

            m_FormKW.MaximizeBox = false;
            m_FormKW.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            m_FormKW.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            // Show does not block, so true is returned before any week has been chosen.
            m_FormKW.Show();

            return true;
        }
    }
}
