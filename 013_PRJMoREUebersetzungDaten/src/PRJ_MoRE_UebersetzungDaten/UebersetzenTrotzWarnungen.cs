using System;
using System.Drawing;
using System.Windows.Forms;

namespace PRJ_MoRE_UebersetzungDaten
{
    /// <summary>
    /// Fragt, ob trotz der ausgegebenen Warnungen übersetzt werden soll. Das Ergebnis steht nach dem Schließen in uebersetzen_ja_nein.
    /// </summary>
    public class UebersetzenTrotzWarnungen : Form
    {
        private readonly Label lblFrage;
        private readonly Button bnJa;
        private readonly Button bnNein;

        /// <summary>
        /// Anzahl der Warnungen, die in der Frage genannt wird
        /// </summary>
        public int AnzahlDerWarnungen { get; set; }

        /// <summary>
        /// true, wenn der Anwender "Übersetzen" gewählt hat
        /// </summary>
        public bool uebersetzen_ja_nein { get; private set; }

        public UebersetzenTrotzWarnungen()
        {
            Text = "MoRE: Übersetzung trotz Warnungen?";
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(420, 130);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;

            lblFrage = new Label { Location = new Point(12, 12), Size = new Size(396, 60) };
            bnJa = new Button { Text = "Übersetzen", Location = new Point(212, 88), Size = new Size(95, 28), DialogResult = DialogResult.Yes };
            bnNein = new Button { Text = "Abbrechen", Location = new Point(313, 88), Size = new Size(95, 28), DialogResult = DialogResult.No };
            Controls.AddRange(new Control[] { lblFrage, bnJa, bnNein });
            AcceptButton = bnNein;
            CancelButton = bnNein;

            Load += (s, e) => lblFrage.Text = "Es wurden " + AnzahlDerWarnungen + " Warnungen gefunden (siehe Warnliste).\nSoll die Datenbank trotzdem übersetzt werden?";
            FormClosed += (s, e) => uebersetzen_ja_nein = DialogResult == DialogResult.Yes;
        }
    }
}
