/*
 * A modal dialog that asks for a new number for an object. It shows the old number read-only and
 * pre-fills the new-number box with it. OK stays disabled until the trimmed new text is non-empty
 * and differs from the old number. AusNummerNeu starts as the old number and only takes the
 * trimmed input when OK is clicked, so after a cancel it still holds the old number. The labels
 * and the Abbrechen text are translated through FormHauptEin when it is given.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace syneVo
{
  /// <summary>
  /// Abfrage der neuen Nummer eines Kanal-Objekts (PrjKanal.ObjektUmbenennen): zeigt Objekttyp und
  /// bisherige Nummer, OK erst bei einer neuen, nicht leeren Nummer
  /// </summary>
  public class FormPrjKanalUmbenennen : Form
  {
    #region Eigenschaften
    /// <summary>
    /// die eingegebene neue Nummer (ohne Leerzeichen am Rand)
    /// </summary>
    public string AusNummerNeu { get; private set; }

    private string m_NummerAlt;
    private TextBox tbNummerNeu;
    private Button bnOk;
    #endregion Eigenschaften

    #region Konstruktor
    public FormPrjKanalUmbenennen(string ObjektTypEin, string NummerAltEin, FormHaupt FormHauptEin)
    {
      // A null old number is treated as "", so the comparisons in tbNummerNeu_TextChanged always
      // have a string to compare against.
      m_NummerAlt = NummerAltEin ?? "";
      AusNummerNeu = m_NummerAlt;

      Text = string.Format("{0} umbenennen", ObjektTypEin);
      FormBorderStyle = FormBorderStyle.FixedDialog;
      MaximizeBox = false;
      MinimizeBox = false;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.CenterParent;
      ClientSize = new Size(360, 120);

      var lbAlt = new Label { Text = "bisherige Nummer:", Location = new Point(12, 15), AutoSize = true };
      var tbAlt = new TextBox { Text = m_NummerAlt, ReadOnly = true, Location = new Point(130, 12), Width = 215, Name = "tbNummerAlt" };
      var lbNeu = new Label { Text = "neue Nummer:", Location = new Point(12, 47), AutoSize = true };
      tbNummerNeu = new TextBox { Text = m_NummerAlt, Location = new Point(130, 44), Width = 215, Name = "tbNummerNeu" };
      // OK starts disabled because the new-number box begins equal to the old number. The handler
      // is attached afterwards, so the initial text does not re-evaluate this.
      bnOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(189, 82), Name = "bnOk", Enabled = false };
      var bnAbbrechen = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel, Location = new Point(270, 82), Name = "bnAbbrechen" };
      tbNummerNeu.TextChanged += tbNummerNeu_TextChanged;
      // Trimming matches the check in tbNummerNeu_TextChanged. For example, " A12 " is stored as
      // "A12".
      bnOk.Click += (s, e) => AusNummerNeu = tbNummerNeu.Text.Trim();

      Controls.AddRange(new Control[] { lbAlt, tbAlt, lbNeu, tbNummerNeu, bnOk, bnAbbrechen });
      AcceptButton = bnOk;
      CancelButton = bnAbbrechen;

      // Without FormHauptEin, the German default texts remain. The window title and the OK caption
      // are never translated.
      if (FormHauptEin != null)
      {
        lbAlt.Text = FormHauptEin.m_Dol.Ueb("UDV", "bisherige Nummer:");
        lbNeu.Text = FormHauptEin.m_Dol.Ueb("UDV", "neue Nummer:");
        bnAbbrechen.Text = FormHauptEin.m_Dol.Ueb("UDV", "Abbrechen");
      }
    }
    #endregion Konstruktor

    #region Eventhandler
    private void tbNummerNeu_TextChanged(object sender, EventArgs e)
    {
      string neu = tbNummerNeu.Text.Trim();
      // The comparison uses the trimmed text. For example, with old number "S10", typing "S10 "
      // trims to "S10" and keeps OK disabled.
      bnOk.Enabled = neu != "" && neu != m_NummerAlt;
    }
    #endregion Eventhandler
  }
}
