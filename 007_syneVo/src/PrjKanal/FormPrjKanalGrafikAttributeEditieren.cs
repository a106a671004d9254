/*
 * A dialog that lets the user enter values for a fixed list of attribute names, with one grid row
 * per name. Only the Wert column can be edited. On OK, the trimmed, non-empty values are collected
 * into m_AttributeMapAus, keyed by attribute name. If no row has a value, a message is shown and
 * the dialog stays open. The caller must set m_ObjektTypEin before the form loads, because the
 * title is built from it on Load.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace syneVo
{
  /// <summary>
  /// Eingabe der Grafik-Attribute, die PrjKanal.GrafikAttribute.Editieren an allen gewählten Objekten setzt:
  /// je Attribut, das die Stammdatenkorrektur kennt, eine Zeile; übernommen werden die Zeilen mit Wert
  /// </summary>
  public class FormPrjKanalGrafikAttributeEditieren : Form
  {
    #region Eigenschaften
    public FormHaupt m_FormHauptEin;
    public SYVELIO.DB m_DbParaEin;
    public PrjKanal.GrafikAttribute.Editieren.ObjektTyp m_ObjektTypEin;

    /// <summary>
    /// Attributname → eingegebener Wert (nur Attribute mit Wert)
    /// </summary>
    public Dictionary<string, string> m_AttributeMapAus = new Dictionary<string, string>();

    /// <summary>
    /// die Attribute, die StammdatenKorrigieren.StammdatumKorrigieren behandelt
    /// </summary>
    private static readonly string[] m_Attribute =
    {
      "Kanalart", "Kanalnutzung", "Schachtart", "Deckelklasse", "DeckelVerschraubt", "Deckelhöhe", "Sohlhöhe",
      "Lagegenauigkeit", "Höhengenauigkeit", "Profilart", "Profilhöhe", "Profilbreite", "Material"
    };

    private DataGridView dgAttribute;
    #endregion Eigenschaften

    #region Konstruktor
    public FormPrjKanalGrafikAttributeEditieren()
    {
      dgAttribute = new DataGridView
      {
        Dock = DockStyle.Fill,
        Name = "dgAttribute",
        AllowUserToAddRows = false,
        AllowUserToDeleteRows = false,
        RowHeadersVisible = false,
        AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
      };
      dgAttribute.Columns.Add("Attribut", "Attribut");
      dgAttribute.Columns.Add("Wert", "Wert");
      // The attribute names are fixed labels, so only the value cell can be typed in.
      dgAttribute.Columns[0].ReadOnly = true;
      foreach (string attribut in m_Attribute)
      {
        // Each row starts with an empty value, so an untouched row counts as "no value" when OK is
        // pressed.
        dgAttribute.Rows.Add(attribut, "");
      }

      // With right-to-left flow, the first button added (Abbrechen) sits at the right edge and OK
      // sits to its left.
      var panel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
      var bnAbbrechen = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel, Name = "bnAbbrechen" };
      var bnOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Name = "bnOk" };
      bnOk.Click += bnOk_Click;
      panel.Controls.Add(bnAbbrechen);
      panel.Controls.Add(bnOk);
      // The Fill grid is added before the Bottom panel so the panel takes its strip first and the
      // grid fills only the remaining area.
      Controls.Add(dgAttribute);
      Controls.Add(panel);
      AcceptButton = bnOk;
      CancelButton = bnAbbrechen;
      StartPosition = FormStartPosition.CenterParent;
      ShowInTaskbar = false;
      Size = new Size(400, 420);
      // The title is set on Load rather than in the constructor, because m_ObjektTypEin is
      // assigned after construction.
      Load += (s, e) => Text = string.Format("Grafik-Attribute editieren: {0}", m_ObjektTypEin);
    }
    #endregion Konstruktor

    #region Eventhandler
    private void bnOk_Click(object sender, EventArgs e)
    {
      // Commits a cell that is still being edited; otherwise a value typed without leaving the
      // cell would be missed.
      dgAttribute.EndEdit();
      // The map is rebuilt on every OK press, so entries from an earlier rejected attempt do not
      // linger.
      m_AttributeMapAus.Clear();
      foreach (DataGridViewRow zeile in dgAttribute.Rows)
      {
        // A null cell becomes "" here. For example, " 12.5 " becomes "12.5", and a value of only
        // spaces is dropped.
        string wert = Convert.ToString(zeile.Cells[1].Value).Trim();
        if (wert != "")
        {
          m_AttributeMapAus[Convert.ToString(zeile.Cells[0].Value)] = wert;
        }
      }
      if (m_AttributeMapAus.Count == 0)
      {
        SYVELIO.MeldungsFenster.Zeigen("kein Attribut mit Wert angegeben!");
        // Overrides the OK button's DialogResult so the dialog does not close.
        DialogResult = DialogResult.None;
      }
    }
    #endregion Eventhandler
  }
}
