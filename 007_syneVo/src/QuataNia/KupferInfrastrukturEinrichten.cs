/*
 * Sets up the copper infrastructure for one data source chosen in the main grid. Ausfuehren checks
 * write mode and that exactly one row is selected, then reads that row's Name cell, resolves the
 * DB user, connects to the data source and builds a fixed-size dialog at runtime. The dialog holds
 * parameter text boxes, some prefilled from the DB user, and one checkbox per setup step. On OK
 * the entered values are copied into fields and KupferEinrichten runs the checked steps in a fixed
 * order, stopping at the first failure; the database and dialog are closed whatever the outcome.
 * Failures go to a timestamped log in the temp folder, which is opened in Notepad once if anything
 * failed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using SYVELIO;
using syneVo;
using DBFactory = syneVo.DBFactory;
using syneVo.Properties;

namespace QuataNia
{
  public partial class KupferInfrastrukturEinrichten
  {
    /// <summary>
    /// Created in FormKupferInfrastrukturAufbauen; null before that and again once FormSchliessen
    /// has run, which the closing handler checks.
    /// </summary>
    private System.Windows.Forms.Form m_FormKupferInfrastrukturEinrichten;

    private System.Windows.Forms.GroupBox m_Parameter;

    /// <summary>
    /// Label and text box pairs in the Parameter group; the text boxes are only read in
    /// PflichtFelderGefuellt and btnOK_Click, not while the user types.
    /// </summary>
    private System.Windows.Forms.Label m_lblDBBenutzer;
    private System.Windows.Forms.TextBox m_tbDBBenutzer;
    private System.Windows.Forms.Label m_lblDBBenutzerStrom;
    private System.Windows.Forms.TextBox m_tbDBBenutzerStrom;
    private System.Windows.Forms.Label m_lblDBBenutzerFachschalenPara;
    private System.Windows.Forms.TextBox m_tbDBBenutzerFachschalenPara;
    private System.Windows.Forms.Label m_lblTabellenpraefix;
    private System.Windows.Forms.TextBox m_tbTabellenpraefix;
    private System.Windows.Forms.Label m_lblUDVTabellenpraefix;
    private System.Windows.Forms.TextBox m_tbUDVTabellenpraefix;
    private System.Windows.Forms.Label m_lblStrukturCode;
    private System.Windows.Forms.TextBox m_tbStrukturCode;

    private System.Windows.Forms.GroupBox m_Einrichtung;

    /// <summary>
    /// One checkbox per setup step; KupferEinrichten reads them in this declaration order to decide
    /// which steps run.
    /// </summary>
    private System.Windows.Forms.CheckBox m_cbORATabellen;
    private System.Windows.Forms.CheckBox m_cbORAFunktionen;
    private System.Windows.Forms.CheckBox m_cbUDVTabellen;
    private System.Windows.Forms.CheckBox m_cbUDVFelder;
    private System.Windows.Forms.CheckBox m_cbUDVHierarchien;
    private System.Windows.Forms.CheckBox m_cbUDVPruefungen;
    private System.Windows.Forms.CheckBox m_cbUDVSonderfunktionen;
    private System.Windows.Forms.CheckBox m_cbUDVStruktur;
    private System.Windows.Forms.CheckBox m_cbAuswahlfelder;
    private System.Windows.Forms.CheckBox m_cbReihenfolge;
    private System.Windows.Forms.CheckBox m_cbAllgemeineParameter;
    private System.Windows.Forms.CheckBox m_cbAllgemeineParameterDruck;

    private System.Windows.Forms.Button m_btnOK;
    private System.Windows.Forms.Button m_btnAbbrechen;
    private System.Windows.Forms.PictureBox m_Logo;

    private syneVo.FormHaupt m_FormHaupt;

    private Log m_Log;
    private string m_LogDatei;
    /// <summary>
    /// Set to true by any failed step, failed DB close or failed form close; when true at the end
    /// of btnOK_Click the log file is opened in Notepad.
    /// </summary>
    private bool m_fgZeigeLog;
    /// <summary>
    /// Keeps Notepad from being started more than once for this instance.
    /// </summary>
    private bool m_fgLogAngezeigt;

    /// <summary>
    /// Closed by DBSchliessen, which resets it to null only when Schliessen did not throw.
    /// </summary>
    private DBFactory m_DB;
    /// <summary>
    /// Trimmed text of the Name cell of the single selected grid row, set in Ausfuehren and used
    /// for the connection and its error message.
    /// </summary>
    private string m_Datenquelle;
    private List<string> m_SQLs;

    /// <summary>
    /// Filled by HoleDBBenutzer before the dialog is built; the Strom and FS Para defaults in the
    /// dialog are derived from it.
    /// </summary>
    private string m_DBBenutzer;
    /// <summary>
    /// These fields are copied from the text boxes in btnOK_Click just before KupferEinrichten
    /// runs, so edits in the dialog take effect only on OK.
    /// </summary>
    private string m_DBBenutzerStrom;
    private string m_DBBenutzerFachschalenPara;
    private string m_DBTabellenPraefix;
    private string m_UDVTabellenPraefix;
    /// <summary>
    /// Optional; when blank or whitespace, KupferEinrichten skips the UDV structure step even if
    /// its checkbox is ticked.
    /// </summary>
    private string m_StrukturCode;

    /// <summary>
    /// When the user lacks the m_fgSYVELIO right, the constructor returns early. m_Log then stays null,
    /// which is why every log call in this class is guarded by a null check.
    /// </summary>
    public KupferInfrastrukturEinrichten(syneVo.FormHaupt FormHauptEin)
    {
      m_FormHaupt = FormHauptEin;

      // Log
      if (!m_FormHaupt.m_fgSYVELIO)
      {
        MeldungsFenster.Zeigen("Sie haben keine Berechtigung diese Funktion auszuführen.");
        return;
      }
      // Log file in the user's temp folder named after the start time; every part after the year
      // is zero-padded to two digits, so month 3 becomes 03 and second 7 becomes 07.
      m_LogDatei = Path.Combine(Path.GetTempPath(), string.Format("KupferIntrastrukturEinrichten_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log",
        DateTime.Now.Year,
        DateTime.Now.Month,
        DateTime.Now.Day,
        DateTime.Now.Hour,
        DateTime.Now.Minute,
        DateTime.Now.Second));
      m_Log = new Log(m_LogDatei, Log.Stufe.Normal);
      // Both flags start false and are only ever set to true within this class.
      m_fgZeigeLog = false;
      m_fgLogAngezeigt = false;
    }

    /// <summary>
    /// Validates the main window state, connects to the chosen data source and shows the dialog;
    /// the setup itself only happens later, on OK. Each failed precondition shows a message and
    /// returns false.
    /// </summary>
    public bool Ausfuehren()
    {
      // Outside write mode the user gets a message and the method returns true, not false.
      if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
      {
        MeldungsFenster.Zeigen("Funktion ist nur im Schreibmodus ausführbar!");
        return true;
      }

      // Datenquelle aus Grid holen
      DataGridViewSelectedRowCollection rows = m_FormHaupt.m_DataGrid.SelectedRows;
      // Zero and several selected rows are both rejected, so the data source is unambiguous.
      if (rows.Count != 1)
      {
        MeldungsFenster.Zeigen(string.Format("Bitte wählen Sie genau eine Datenquelle!"));
        return false;
      }
      int IndexSpalteDatenquelle = Sonderfunktionen.SpaltenIndex(m_FormHaupt, "Name", true);
      if (IndexSpalteDatenquelle == -1)
      {
        MeldungsFenster.Zeigen(string.Format("kann Spalte 'Name' nicht finden!"));
        return false;
      }
      // Value.ToString() needs the cell to hold a value; Trim removes surrounding spaces from the
      // name before it is used to connect.
      m_Datenquelle = rows[0].Cells[IndexSpalteDatenquelle].Value.ToString().Trim();

      // DB Benutzer ermitteln
      if (!HoleDBBenutzer())
      {
        if (m_Log != null)
        {
          m_Log.Eintrag(Log.Wichtigkeit.Schwerwiegend, string.Format(""));
        }
        MeldungsFenster.Zeigen(string.Format("Der DB Benutzer konnte nicht ermittelt werden!"));
        return false;
      }

      // Datenbank verbinden
      if (!DatenQuelleVerbinden(m_Datenquelle))
      {
        // The two literals are joined before formatting, so {0} is filled with m_Datenquelle.
        MeldungsFenster.Zeigen(string.Format("Es konnte keine Verbindung mit der Datenquelle hergestellt werden!" + "Datenquelle: {0}", m_Datenquelle));
        return false; ;
      }

      // Form erzeugen
      if (!FormKupferInfrastrukturAufbauen())
      {
        // Exception details from building the form are only in the log; the message box stays
        // generic.
        MeldungsFenster.Zeigen(string.Format("Die Form konnte nicht aufgebaut werden!"));
        return false;
      }
      // Returning true means the dialog is open and waiting; the database connection stays open
      // until DBSchliessen runs.
      return true;
    }

    /// <summary>
    /// Runs the checked steps in this fixed order: ORACLE tables, ORACLE functions, UDV tables,
    /// fields, hierarchies, checks, special functions, structure, selection fields, order, general
    /// parameters, print parameters. The first failing step is logged, sets m_fgZeigeLog and ends
    /// the run with false, so later steps are not tried; this method undoes none of the steps
    /// already done.
    /// </summary>
    private bool KupferEinrichten()
    {
      // An unchecked box skips its step; with every box unchecked the method returns true without
      // running any step.
      if (m_cbORATabellen.Checked == true)
      {
        if (!LegeORATabellenAn())
        {
          if (m_Log != null)
          {
            m_Log.Eintrag(Log.Wichtigkeit.Schwerwiegend, string.Format("Die ORACLE-Tabellen konnten nicht angelegt werden!"));
          }
          m_fgZeigeLog = true;
          return false;
        }
      }
      if (m_cbORAFunktionen.Checked == true)
      {
        if (!LegeORAFunktionenAn())
        {
          if (m_Log != null)
          {
            m_Log.Eintrag(Log.Wichtigkeit.Schwerwiegend, string.Format("Die ORACLE-Funktionen konnten nicht angelegt werden!"));
          }
          m_fgZeigeLog = true;
          return false;
        }
      }
      if (m_cbUDVTabellen.Checked == true)
      {
        if (!LegeUDVTabellenAn())
        {
          if (m_Log != null)
          {
            m_Log.Eintrag(Log.Wichtigkeit.Schwerwiegend, string.Format("Die UDV-Tabellen konnten nicht angelegt werden!"));
          }
          m_fgZeigeLog = true;
          return false;
        }
      }
      if (m_cbUDVFelder.Checked == true)
      {
        if (!LegeUDVFelderAn())
        {
          if (m_Log != null)
          {
            m_Log.Eintrag(Log.Wichtigkeit.Schwerwiegend, string.Format("Die UDV-Felder konnten nicht angelegt werden!"));
          }
          m_fgZeigeLog = true;
          return false;
        }
      }
      if (m_cbUDVHierarchien.Checked == true)
      {
        if (!LegeUDVHierarchienAn())
        {
          if (m_Log != null)
          {
            m_Log.Eintrag(Log.Wichtigkeit.Schwerwiegend, string.Format("Die UDV-Hierarchien konnten nicht angelegt werden!"));
          }
          m_fgZeigeLog = true;
          return false;
        }
      }
      if (m_cbUDVPruefungen.Checked == true)
      {
        if (!LegeUDVPruefungenAn())
        {
          if (m_Log != null)
          {
            m_Log.Eintrag(Log.Wichtigkeit.Schwerwiegend, string.Format("Die UDV-Pruefungen konnten nicht angelegt werden!"));
          }
          m_fgZeigeLog = true;
          return false;
        }
      }
      if (m_cbUDVSonderfunktionen.Checked == true)
      {
        if (!LegeUDVSonderfunktionenAn())
        {
          if (m_Log != null)
          {
            m_Log.Eintrag(Log.Wichtigkeit.Schwerwiegend, string.Format("Die UDV-Sonderfunktionen konnten nicht angelegt werden!"));
          }
          m_fgZeigeLog = true;
          return false;
        }
      }
      if (m_cbUDVStruktur.Checked == true)
      {
        // Without a structure code the step is skipped with no log entry and the run continues as
        // successful.
        if (!string.IsNullOrWhiteSpace(m_StrukturCode))
        {
          if (!LegeUDVStrukturAn())
          {
            if (m_Log != null)
            {
              m_Log.Eintrag(Log.Wichtigkeit.Schwerwiegend, string.Format("Die UDV-Struktur konnte nicht angelegt werden!"));
            }
            m_fgZeigeLog = true;
            return false;
          }
        }
      }
      if (m_cbAuswahlfelder.Checked == true)
      {
        if (!LegeAuswahlfelderAn())
        {
          if (m_Log != null)
          {
            m_Log.Eintrag(Log.Wichtigkeit.Schwerwiegend, string.Format("Die Auswahlfelder konnten nicht eingefuegt werden!"));
          }
          m_fgZeigeLog = true;
          return false;
        }
      }
      if (m_cbReihenfolge.Checked == true)
      {
        if (!LegeReihenfolgeAn())
        {
          if (m_Log != null)
          {
            m_Log.Eintrag(Log.Wichtigkeit.Schwerwiegend, string.Format("Die Reihenfolge Tabelle konnte nicht gefuellt werden!"));
          }
          m_fgZeigeLog = true;
          return false;
        }
      }
      if (m_cbAllgemeineParameter.Checked == true)
      {
        if (!LegeUDVAllgemeineParameterAn())
        {
          if (m_Log != null)
          {
            m_Log.Eintrag(Log.Wichtigkeit.Schwerwiegend, string.Format("Die allgemeinen Parameter konnten nicht angelegt werden!"));
          }
          m_fgZeigeLog = true;
          return false;
        }
      }
      if (m_cbAllgemeineParameterDruck.Checked == true)
      {
        if (!LegeUDVAllgemeineParameterDruckAn())
        {
          if (m_Log != null)
          {
            m_Log.Eintrag(Log.Wichtigkeit.Schwerwiegend, string.Format("Die allgemeinen Druck-Parameter konnten nicht angelegt werden!"));
          }
          m_fgZeigeLog = true;
          return false;
        }
      }

      // Ok
      return true;
    }


    /// <summary>
    /// Builds the dialog in code and shows it modelessly; if any step throws, the exception is
    /// logged and false is returned. Rows are chained: each control's Y is the previous control's Y
    /// plus its height plus 10.
    /// </summary>
    private bool FormKupferInfrastrukturAufbauen()
    {
      try
      {
        #region Locations

        // Minimum and maximum size are both set to these values below, so the window cannot be
        // resized.
        int Form_Breite= 560;
        int Form_Hoehe = 760;

        int linker_Rand = 20;
        int oben = 20;
        int ZwischenRandHoch = 10;
        int Feld_Breite_links = 200;
        int Feld_Breite_rechts = 180;
        int Feld_Hoehe = 30;
        int parameter_gb_height = 240;
        int einricht_gb_height = 430;

        #endregion

        // Form
        m_FormKupferInfrastrukturEinrichten = new System.Windows.Forms.Form();
        m_FormKupferInfrastrukturEinrichten.Name = "FormKupferInfrastrukturEinrichten";
        m_FormKupferInfrastrukturEinrichten.MaximizeBox = false;
        m_FormKupferInfrastrukturEinrichten.MinimizeBox = false;
        m_FormKupferInfrastrukturEinrichten.MaximumSize = new System.Drawing.Size(Form_Breite, Form_Hoehe);
        m_FormKupferInfrastrukturEinrichten.MinimumSize = new System.Drawing.Size(Form_Breite, Form_Hoehe);
        m_FormKupferInfrastrukturEinrichten.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
        m_FormKupferInfrastrukturEinrichten.Text = "Kupfer Infrastruktur einrichten";
        m_FormKupferInfrastrukturEinrichten.Icon = Resources.Home;
        // Show() returns at once; the controls added below appear on the already visible form.
        m_FormKupferInfrastrukturEinrichten.Show();
        m_FormKupferInfrastrukturEinrichten.Size = new System.Drawing.Size(Form_Breite, Form_Hoehe);
        // Closing the window by its close box is routed to
        // FormKupferInfrastrukturEinrichten_Close.
        m_FormKupferInfrastrukturEinrichten.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormKupferInfrastrukturEinrichten_Close);

        // Parameter GroupBox
        m_Parameter = new System.Windows.Forms.GroupBox();
        m_Parameter.Text = "Parameter";
        m_Parameter.Location = new System.Drawing.Point(linker_Rand, oben);
        // 200 + 180 + 20 = 400 pixels: left column, right column and one margin; the Einrichtung
        // group reuses this width.
        m_Parameter.Width = Feld_Breite_links + Feld_Breite_rechts + linker_Rand;
        m_Parameter.Height = parameter_gb_height;
        m_FormKupferInfrastrukturEinrichten.Controls.Add(m_Parameter);

        // Label und Textbox DBBenutzer
        m_lblDBBenutzer = new System.Windows.Forms.Label();
        // Child coordinates are relative to the group box, so 20/20 is inside the Parameter frame.
        m_lblDBBenutzer.Location = new System.Drawing.Point(linker_Rand, oben);
        m_lblDBBenutzer.Text = "Oracel DB Benutzer*:";
        m_lblDBBenutzer.AutoSize = true;
        m_Parameter.Controls.Add(m_lblDBBenutzer);
        m_tbDBBenutzer = new System.Windows.Forms.TextBox();
        m_tbDBBenutzer.ReadOnly = true;
        // Text boxes start at x = 200, the width of the left column, and share the label's Y.
        m_tbDBBenutzer.Location = new System.Drawing.Point(Feld_Breite_links, m_lblDBBenutzer.Location.Y);
        m_tbDBBenutzer.Width = Feld_Breite_rechts;
        // m_DBBenutzer comes from HoleDBBenutzer, which Ausfuehren runs before this method; the
        // box is read-only, so the value cannot be changed here.
        m_tbDBBenutzer.Text = m_DBBenutzer;
        m_Parameter.Controls.Add(m_tbDBBenutzer);

        // Label und Textbox DBBenutzerStrom
        m_lblDBBenutzerStrom = new System.Windows.Forms.Label();
        // The next row starts below the previous text box plus a 10-pixel gap, so the spacing
        // follows the text box height.
        m_lblDBBenutzerStrom.Location = new System.Drawing.Point(linker_Rand, m_tbDBBenutzer.Location.Y + m_tbDBBenutzer.Height + ZwischenRandHoch);
        m_lblDBBenutzerStrom.Text = "Oracle DB Strom Benutzer*:";
        m_lblDBBenutzerStrom.AutoSize = true;
        m_Parameter.Controls.Add(m_lblDBBenutzerStrom);
        m_tbDBBenutzerStrom = new System.Windows.Forms.TextBox();
        m_tbDBBenutzerStrom.Location = new System.Drawing.Point(Feld_Breite_links, m_lblDBBenutzerStrom.Location.Y);
        m_tbDBBenutzerStrom.Width = Feld_Breite_rechts;
        // Default is the main DB user with SACHINFO replaced by STROM, e.g. ABC_SACHINFO becomes
        // ABC_STROM; Replace is case-sensitive, so a user without the exact text SACHINFO is
        // copied unchanged. This box stays editable.
        m_tbDBBenutzerStrom.Text = m_DBBenutzer.Replace("SACHINFO", "STROM");
        m_Parameter.Controls.Add(m_tbDBBenutzerStrom);

        // Label und Textbox DBBenutzerFachschalenPara
        m_lblDBBenutzerFachschalenPara = new System.Windows.Forms.Label();
        m_lblDBBenutzerFachschalenPara.Location = new System.Drawing.Point(linker_Rand, m_tbDBBenutzerStrom.Location.Y + m_tbDBBenutzerStrom.Height + ZwischenRandHoch);
        m_lblDBBenutzerFachschalenPara.Text = "Oracle DB FS Para Benutzer*:";
        m_lblDBBenutzerFachschalenPara.AutoSize = true;
        m_Parameter.Controls.Add(m_lblDBBenutzerFachschalenPara);
        m_tbDBBenutzerFachschalenPara = new System.Windows.Forms.TextBox();
        m_tbDBBenutzerFachschalenPara.Location = new System.Drawing.Point(Feld_Breite_links, m_lblDBBenutzerFachschalenPara.Location.Y);
        m_tbDBBenutzerFachschalenPara.Width = Feld_Breite_rechts;
        // Same derivation with FACHSCHALEN_PARA, e.g. ABC_SACHINFO becomes ABC_FACHSCHALEN_PARA.
        m_tbDBBenutzerFachschalenPara.Text = m_DBBenutzer.Replace("SACHINFO", "FACHSCHALEN_PARA");
        m_Parameter.Controls.Add(m_tbDBBenutzerFachschalenPara);

        // Label und Textbox DB Tabellenpraefix
        m_lblTabellenpraefix = new System.Windows.Forms.Label();
        m_lblTabellenpraefix.Location = new System.Drawing.Point(linker_Rand, m_tbDBBenutzerFachschalenPara.Location.Y + m_tbDBBenutzerFachschalenPara.Height + ZwischenRandHoch);
        m_lblTabellenpraefix.Text = "Oracle Tabellen Präfix:";
        m_lblTabellenpraefix.AutoSize = true;
        m_Parameter.Controls.Add(m_lblTabellenpraefix);
        m_tbTabellenpraefix = new System.Windows.Forms.TextBox();
        m_tbTabellenpraefix.Location = new System.Drawing.Point(Feld_Breite_links, m_lblTabellenpraefix.Location.Y);
        m_tbTabellenpraefix.Width = Feld_Breite_rechts;
        // Default ORACLE table prefix; unlike the starred fields it may be emptied without
        // PflichtFelderGefuellt objecting.
        m_tbTabellenpraefix.Text = "_CU_";
        m_Parameter.Controls.Add(m_tbTabellenpraefix);

        // Label und Textbox UDV Tabellenpraefix
        m_lblUDVTabellenpraefix = new System.Windows.Forms.Label();
        m_lblUDVTabellenpraefix.Location = new System.Drawing.Point(linker_Rand, m_tbTabellenpraefix.Location.Y + m_tbTabellenpraefix.Height + ZwischenRandHoch);
        m_lblUDVTabellenpraefix.Text = "UDV Tabellen Präfix:";
        m_lblUDVTabellenpraefix.AutoSize = true;
        m_Parameter.Controls.Add(m_lblUDVTabellenpraefix);
        m_tbUDVTabellenpraefix = new System.Windows.Forms.TextBox();
        m_tbUDVTabellenpraefix.Location = new System.Drawing.Point(Feld_Breite_links, m_lblUDVTabellenpraefix.Location.Y);
        m_tbUDVTabellenpraefix.Width = 180;
        // btnOK_Click trims this text and appends one space, so a prefix typed without a trailing
        // space still gets one.
        m_tbUDVTabellenpraefix.Text = "Telekomm > Kupfer > ";
        m_Parameter.Controls.Add(m_tbUDVTabellenpraefix);

        // Label und Textbox UDV Strukturcode
        m_lblStrukturCode = new System.Windows.Forms.Label();
        m_lblStrukturCode.Location = new System.Drawing.Point(linker_Rand, m_tbUDVTabellenpraefix.Location.Y + m_tbUDVTabellenpraefix.Height + ZwischenRandHoch);
        m_lblStrukturCode.Text = "Strukturcode:";
        m_lblStrukturCode.AutoSize = true;
        m_Parameter.Controls.Add(m_lblStrukturCode);
        m_tbStrukturCode = new System.Windows.Forms.TextBox();
        m_tbStrukturCode.Location = new System.Drawing.Point(Feld_Breite_links, m_lblStrukturCode.Location.Y);
        m_tbStrukturCode.Width = Feld_Breite_rechts;
        // Empty by default, so the UDV structure step is skipped unless a code is entered.
        m_tbStrukturCode.Text = "";
        m_Parameter.Controls.Add(m_tbStrukturCode);

        // Einrichtung GroupBox
        m_Einrichtung = new System.Windows.Forms.GroupBox();
        m_Einrichtung.Text = "Kupfer Infrastruktur Einrichtung";
        // Placed below the Parameter group: 20 + 240 + 10 = 270.
        m_Einrichtung.Location = new System.Drawing.Point(linker_Rand, m_Parameter.Location.Y + m_Parameter.Height + ZwischenRandHoch);
        m_Einrichtung.Width = m_Parameter.Width;
        m_Einrichtung.Height = einricht_gb_height;
        m_FormKupferInfrastrukturEinrichten.Controls.Add(m_Einrichtung);

        // CheckBox ORATabellen
        m_cbORATabellen = new System.Windows.Forms.CheckBox();
        // Every step checkbox starts checked, so by default KupferEinrichten runs all steps.
        m_cbORATabellen.Checked = true;
        m_cbORATabellen.Text = "ORACLE Tabellen anlegen";
        // 400 - 2 * 20 = 360 pixels, leaving a 20-pixel margin on each side inside the group.
        m_cbORATabellen.Width = (m_Einrichtung.Width) - 2 * (linker_Rand);
        m_cbORATabellen.Location = new System.Drawing.Point(linker_Rand, oben);
        m_Einrichtung.Controls.Add(m_cbORATabellen);

        // CheckBox ORAFunktionen
        m_cbORAFunktionen = new System.Windows.Forms.CheckBox();
        m_cbORAFunktionen.Checked = true;
        m_cbORAFunktionen.Text = "ORACLE Funktionen anlegen";
        m_cbORAFunktionen.Width = (m_Einrichtung.Width) - 2 * (linker_Rand);
        m_cbORAFunktionen.Location = new System.Drawing.Point(linker_Rand, m_cbORATabellen.Location.Y + m_cbORATabellen.Height + ZwischenRandHoch);
        m_Einrichtung.Controls.Add(m_cbORAFunktionen);

        // CheckBox UDVTabellen
        m_cbUDVTabellen = new System.Windows.Forms.CheckBox();
        m_cbUDVTabellen.Checked = true;
        m_cbUDVTabellen.Text = "UDV Tabellen anlegen";
        m_cbUDVTabellen.Width = (m_Einrichtung.Width) - 2 * (linker_Rand);
        m_cbUDVTabellen.Location = new System.Drawing.Point(linker_Rand, m_cbORAFunktionen.Location.Y + m_cbORAFunktionen.Height + ZwischenRandHoch);
        m_Einrichtung.Controls.Add(m_cbUDVTabellen);

        // CheckBox UDVFelder
        m_cbUDVFelder = new System.Windows.Forms.CheckBox();
        m_cbUDVFelder.Checked = true;
        m_cbUDVFelder.Text = "UDV Felder anlegen";
        m_cbUDVFelder.Width = (m_Einrichtung.Width) - 2 * (linker_Rand);
        m_cbUDVFelder.Location = new System.Drawing.Point(linker_Rand, m_cbUDVTabellen.Location.Y + m_cbUDVTabellen.Height + ZwischenRandHoch);
        m_Einrichtung.Controls.Add(m_cbUDVFelder);

        // CheckBox UDVHierarchien
        m_cbUDVHierarchien = new System.Windows.Forms.CheckBox();
        m_cbUDVHierarchien.Checked = true;
        m_cbUDVHierarchien.Text = "UDV Hierarchien anlegen";
        m_cbUDVHierarchien.Width = (m_Einrichtung.Width) - 2 * (linker_Rand);
        m_cbUDVHierarchien.Location = new System.Drawing.Point(linker_Rand, m_cbUDVFelder.Location.Y + m_cbUDVFelder.Height + ZwischenRandHoch);
        m_Einrichtung.Controls.Add(m_cbUDVHierarchien);

        // CheckBox UDVPruefungen
        m_cbUDVPruefungen = new System.Windows.Forms.CheckBox();
        m_cbUDVPruefungen.Checked = true;
        m_cbUDVPruefungen.Text = "UDV Prüfungen anlegen";
        m_cbUDVPruefungen.Width = (m_Einrichtung.Width) - 2 * (linker_Rand);
        m_cbUDVPruefungen.Location = new System.Drawing.Point(linker_Rand, m_cbUDVHierarchien.Location.Y + m_cbUDVHierarchien.Height + ZwischenRandHoch);
        m_Einrichtung.Controls.Add(m_cbUDVPruefungen);

        // CheckBox UDVSonderfunktionen
        m_cbUDVSonderfunktionen = new System.Windows.Forms.CheckBox();
        m_cbUDVSonderfunktionen.Checked = true;
        m_cbUDVSonderfunktionen.Text = "UDV Sonderfunktionen anlegen";
        m_cbUDVSonderfunktionen.Width = (m_Einrichtung.Width) - 2 * (linker_Rand);
        m_cbUDVSonderfunktionen.Location = new System.Drawing.Point(linker_Rand, m_cbUDVPruefungen.Location.Y + m_cbUDVPruefungen.Height + ZwischenRandHoch);
        m_Einrichtung.Controls.Add(m_cbUDVSonderfunktionen);

        // CheckBox UDVStruktur
        m_cbUDVStruktur = new System.Windows.Forms.CheckBox();
        m_cbUDVStruktur.Checked = true;
        m_cbUDVStruktur.Text = "UDV Struktur anlegen";
        m_cbUDVStruktur.Width = (m_Einrichtung.Width) - 2 * (linker_Rand);
        m_cbUDVStruktur.Location = new System.Drawing.Point(linker_Rand, m_cbUDVSonderfunktionen.Location.Y + m_cbUDVSonderfunktionen.Height + ZwischenRandHoch);
        m_Einrichtung.Controls.Add(m_cbUDVStruktur);

        // CheckBox Auswahlfelder
        m_cbAuswahlfelder = new System.Windows.Forms.CheckBox();
        m_cbAuswahlfelder.Checked = true;
        m_cbAuswahlfelder.Text = "Auswahlfelder anlegen";
        m_cbAuswahlfelder.Width = (m_Einrichtung.Width) - 2 * (linker_Rand);
        m_cbAuswahlfelder.Location = new System.Drawing.Point(linker_Rand, m_cbUDVStruktur.Location.Y + m_cbUDVStruktur.Height + ZwischenRandHoch);
        m_Einrichtung.Controls.Add(m_cbAuswahlfelder);

        // CheckBox Reihenfolge
        m_cbReihenfolge = new System.Windows.Forms.CheckBox();
        m_cbReihenfolge.Checked = true;
        m_cbReihenfolge.Text = "Reihenfolgen anlegen";
        m_cbReihenfolge.Width = (m_Einrichtung.Width) - 2 * (linker_Rand);
        m_cbReihenfolge.Location = new System.Drawing.Point(linker_Rand, m_cbAuswahlfelder.Location.Y + m_cbAuswahlfelder.Height + ZwischenRandHoch);
        m_Einrichtung.Controls.Add(m_cbReihenfolge);

        // CheckBox Allgemeine Parameter
        m_cbAllgemeineParameter = new System.Windows.Forms.CheckBox();
        m_cbAllgemeineParameter.Checked = true;
        m_cbAllgemeineParameter.Text = "Allgemeine Parameter anlegen";
        m_cbAllgemeineParameter.Width = (m_Einrichtung.Width) - 2 * (linker_Rand);
        m_cbAllgemeineParameter.Location = new System.Drawing.Point(linker_Rand, m_cbReihenfolge.Location.Y + m_cbReihenfolge.Height + ZwischenRandHoch);
        m_Einrichtung.Controls.Add(m_cbAllgemeineParameter);

        // CheckBox Allgemeine Druck Parameter
        m_cbAllgemeineParameterDruck = new System.Windows.Forms.CheckBox();
        m_cbAllgemeineParameterDruck.Checked = true;
        m_cbAllgemeineParameterDruck.Text = "Druck Parameter anlegen (Identisch zu den LWL Druckparametern!)";
        m_cbAllgemeineParameterDruck.Width = (m_Einrichtung.Width) - 2 * (linker_Rand);
        m_cbAllgemeineParameterDruck.Location = new System.Drawing.Point(linker_Rand, m_cbAllgemeineParameter.Location.Y + m_cbAllgemeineParameter.Height + ZwischenRandHoch);
        m_Einrichtung.Controls.Add(m_cbAllgemeineParameterDruck);

        // Button OK
        m_btnOK = new System.Windows.Forms.Button();
        // Buttons sit to the right of the groups: x = 20 + 400 + 10 = 430, y = 20 + 5 = 25.
        m_btnOK.Location = new System.Drawing.Point(m_Parameter.Location.X + m_Parameter.Width + linker_Rand / 2, oben + ZwischenRandHoch / 2);
        m_btnOK.Click += new System.EventHandler(this.btnOK_Click);
        // Fills the client area right of the groups: client width - 400 - 40 - 10; the client
        // width is the fixed window width minus the frame, so the exact value depends on the
        // window style.
        m_btnOK.Width = m_FormKupferInfrastrukturEinrichten.ClientSize.Width - m_Parameter.Width - 2 * oben - linker_Rand / 2;
        m_btnOK.Height = Feld_Hoehe;
        m_btnOK.Text = "OK";
        m_FormKupferInfrastrukturEinrichten.Controls.Add(m_btnOK);

        // Button Abbruch
        m_btnAbbrechen = new System.Windows.Forms.Button();
        // Cancel sits directly below OK, with the same width and a 10-pixel gap.
        m_btnAbbrechen.Location = new System.Drawing.Point(m_btnOK.Location.X, m_btnOK.Location.Y + m_btnOK.Height + ZwischenRandHoch);
        m_btnAbbrechen.Click += new System.EventHandler(this.btnAbbrechen_Click);
        m_btnAbbrechen.Width = m_btnOK.Width;
        m_btnAbbrechen.Height = Feld_Hoehe;
        m_btnAbbrechen.Text = "Abbrechen";
        m_FormKupferInfrastrukturEinrichten.Controls.Add(m_btnAbbrechen);

        // PictureBox
        m_Logo = new System.Windows.Forms.PictureBox();
        m_Logo.Anchor = ((System.Windows.Forms.AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right));
        m_Logo.Image = global::syneVo.Properties.Resources.Cosl_Sys3;
        // Square box as wide as the OK button, placed 20 pixels above the bottom of the client
        // area and anchored to the bottom right.
        m_Logo.Location = new System.Drawing.Point(m_btnOK.Location.X, m_FormKupferInfrastrukturEinrichten.ClientSize.Height - m_btnOK.Width - oben);
        m_Logo.Name = "pictureBox";
        m_Logo.Size = new System.Drawing.Size(m_btnOK.Width, m_btnOK.Width);
        m_Logo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
        m_Logo.TabIndex = 3;
        m_Logo.TabStop = false;
        // This later assignment replaces CenterImage, so the image is stretched to fill the
        // square.
        m_Logo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
        m_FormKupferInfrastrukturEinrichten.Controls.Add(m_Logo);

        // Letzten Form Position holen
        DiensteAllgemein.FormPositionLesen(m_FormKupferInfrastrukturEinrichten, m_FormHaupt.m_DBParaKunde);
      }
      catch (Exception Ausnahme)
      {
        if (m_Log != null)
        {
          m_Log.Eintrag(Log.Wichtigkeit.Schwerwiegend, string.Format("Beim Erzeugen der Form ist ein Fehler aufgetreten! Ausnahme:" + "\r\n" + "\r\n"
            + "{0}" + "\r\n", Ausnahme.ToString()));
        }
        return false;
      }
      return true;
    }

    /// <summary>
    /// Mandatory fields are checked before the WarteMausZeiger block, and when any are missing the
    /// dialog stays open for correction. After that check, setup, DB close and form close all run
    /// in order whatever the earlier results, and errors only accumulate in m_fgZeigeLog.
    /// </summary>
    private void btnOK_Click(object sender, EventArgs e)
    {
      // Hole die Daten
      if (!PflichtFelderGefuellt())
      {
        MeldungsFenster.Zeigen("Bitte füllen Sie die mit * gekennzeichneten Felder!");
        return;
      }
      using (new WarteMausZeiger(m_FormHaupt))
      {
        // Only now are the dialog values copied into fields; m_DBBenutzer is not re-read because
        // its box is read-only.
        m_DBBenutzerStrom = m_tbDBBenutzerStrom.Text;
        m_DBBenutzerFachschalenPara = m_tbDBBenutzerFachschalenPara.Text;
        m_DBTabellenPraefix = m_tbTabellenpraefix.Text;
        // Trim plus one space leaves exactly one trailing space, e.g. 'Telekomm > Kupfer' becomes
        // 'Telekomm > Kupfer '.
        m_UDVTabellenPraefix = m_tbUDVTabellenpraefix.Text.Trim() + " ";
        m_StrukturCode = m_tbStrukturCode.Text;

        // Einrichtung
        if (m_Log != null)
        {
          m_Log.Eintrag(Log.Wichtigkeit.OK_Mit_Fortschrittsinformation, string.Format("--- Beginne LWL-Infrastruktur Einrichtung ---"));
        }
        // A failure here does not stop the steps below; the database and the dialog are closed
        // either way.
        if (!KupferEinrichten())
        {
          if (m_Log != null)
          {
            m_Log.Eintrag(Log.Wichtigkeit.Schwerwiegend, string.Format("Beim Einrichten der LWL Infrastruktur ist ein Fehler aufgetreten!"));
          }
          m_fgZeigeLog = true;
        }

        // Datenbank schliessen
        if (!DBSchliessen())
        {
          if (m_Log != null)
          {
            m_Log.Eintrag(Log.Wichtigkeit.Schwerwiegend, string.Format("Beim Schliessen der Datenbank ist ein Fehler aufgetreten!"));
          }
          m_fgZeigeLog = true;
        }

        // Form schliessen
        if (!FormSchliessen())
        {
          if (m_Log != null)
          {
            m_Log.Eintrag(Log.Wichtigkeit.Schwerwiegend, string.Format("Beim Schliessen der Form ist ein Fehler aufgetreten!"));
          }
          m_fgZeigeLog = true;
        }

        // Log anzeigen
        if (m_Log != null)
        {
          m_Log.Eintrag(Log.Wichtigkeit.OK_Mit_Fortschrittsinformation, string.Format("--- Ende LWL-Infrastruktur Einrichtung ---"));
        }
        if (m_Log != null)
        {
          // The log is closed here, before Notepad is started on m_LogDateiPfad below.
          m_Log.Schliessen();
        }
        if (m_Log != null)
        {
          if (m_fgZeigeLog == true)
          {
            if (!m_fgLogAngezeigt)
            {
              // Set before Notepad is started, so the log is shown at most once for this instance.
              m_fgLogAngezeigt = true;
              // Process.Start returns without waiting for Notepad to exit.
              Process.Start("notepad.exe", m_Log.m_LogDateiPfad);
            }
          }
        }
      }
    }

    /// <summary>
    /// Nothing from the dialog is copied into fields on this path, and KupferEinrichten is not run.
    /// </summary>
    private void btnAbbrechen_Click(object sender, EventArgs e)
    {
      // Beenden
      this.Beenden();
    }

    /// <summary>
    /// Both Cancel and closing the window call Beenden. FormSchliessen clears the field before it
    /// calls Close(), so the FormClosing it raises does not run Beenden again.
    /// </summary>
    private void FormKupferInfrastrukturEinrichten_Close(Object sender, FormClosingEventArgs e)
    {
      // Beenden
      if (m_FormKupferInfrastrukturEinrichten != null)
        Beenden();
    }

    /// <summary>
    /// Only the three starred DB user boxes are mandatory, and whitespace-only text counts as
    /// empty; prefixes and the structure code are not checked.
    /// </summary>
    private bool PflichtFelderGefuellt()
    {
      if (string.IsNullOrWhiteSpace(m_tbDBBenutzer.Text) || string.IsNullOrWhiteSpace(m_tbDBBenutzerStrom.Text) || string.IsNullOrWhiteSpace(m_tbDBBenutzerFachschalenPara.Text))
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// The window position has to be saved before Close(). The reference is cleared before
    /// Close() so the closing handler does not run Beenden again.
    /// </summary>
    private bool FormSchliessen()
    {
      try
      {
        // Position speichern
        DiensteAllgemein.FormPositionSchreiben(m_FormKupferInfrastrukturEinrichten, m_FormHaupt.m_DBParaKunde);
        // Form schliessen
        var form = m_FormKupferInfrastrukturEinrichten;
        m_FormKupferInfrastrukturEinrichten = null;
        form.Close();
      }
      catch (Exception Ausnahme)
      {
        if (m_Log != null)
        {
          m_Log.Eintrag(Log.Wichtigkeit.Schwerwiegend, String.Format("Beim Schliessen der Form ist ein Fehler aufgetreten! Ausnahme:" + "\r\n" + "\r\n"
            + "{0}" + "\r\n", Ausnahme.ToString()));
        }
        return false;
      }
      return true;
    }

    /// <summary>
    /// Returns true when there is no connection; on an exception the error is logged, false is
    /// returned and m_DB keeps its reference.
    /// </summary>
    private bool DBSchliessen()
    {
      try
      {
        // Datenbank und Tabelle schliessen
        if (m_DB != null)
        {
          m_DB.Schliessen();
        }
      }
      catch (Exception Ausnahme)
      {
        if (m_Log != null)
        {
          m_Log.Eintrag(Log.Wichtigkeit.Schwerwiegend, String.Format("Beim Schliessen der Datenbank ist ein Fehler aufgetreten! Ausnahme:" + "\r\n" + "\r\n"
            + "{0}" + "\r\n", Ausnahme.ToString()));
        }
        return false;
      }
      m_DB = null;
      return true;
    }
  }
}
