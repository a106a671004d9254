/*
 * Builds the Instandhaltung setup dialog entirely in code and handles its buttons.
 * FormIHInstallationAufbauen creates the form and stacks four group boxes down the left side:
 * parameters, virtual user scripts, setup options and the information system. It puts OK,
 * Abbrechen and a logo on the right and wires each button to a handler below. Most handlers first
 * check PflichtFelderGefuellt, then copy textbox values into member fields before calling the
 * generator or setup methods. The results take one of three paths: a full setup run from OK, an
 * SQL script opened in Notepad, or statements run against the parameter database, which is closed
 * afterwards.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using syneVo;

namespace QuataNia
{
   public partial class Instandhaltung
   {
      #region IH Einrichten

      /// <summary> Aufbau des Formulars für das Einrichten der Instandhaltung </summary>
      /// <returns> gibt true zurück wenn das Formular erstellt werden konnte </returns>
      private bool FormIHInstallationAufbauen(  )
      {
         // Any exception while building is caught below, logged with its full text when a log
         // exists, and turned into a false return. Because the form is shown early, a failure
         // leaves it visible with only the controls added up to that point.
         try {
            // Layout values in pixels. iGBoxWidth (180) serves both as the Parameter box height
            // and as the width of every textbox and script button. iGBoxWidth2 (160) and
            // iGBoxWidth3 (330) are box heights, and iBtnWidth (200) is the height of the Auskunft
            // box.
            int    iFemHeight = 980;
            int    iFemWidth  = 560;
            int    iMargin    = 20;
            int    iLabelDist = 20;
            int    iBord      = 10;
            int    iVert      = 10;
            int    iCtlWidth  = 200;
            int    iCtlWidth2 = 180;
            int    iGBoxWidth = 180;
            int    iGBoxWidth2 = 160;
            int    iGBoxWidth3 = 330;
            int    iBtnWidth  = 200;
            int    iBtnHeight = 30;
            int    iMemoHeight = 100;

            // Form erstellen
            m_FormIHEinrichten      = new Form ();
            m_FormIHEinrichten.Name = "FormIHEinrichten";
            m_FormIHEinrichten.MaximizeBox   = false;
            m_FormIHEinrichten.MinimizeBox   = false;
            // Minimum and maximum size are both 560 x 980, so the window cannot be resized; the
            // ClientSize reads further down depend on this fixed size.
            m_FormIHEinrichten.MaximumSize   = new Size (iFemWidth, iFemHeight);
            m_FormIHEinrichten.MinimumSize   = new Size (iFemWidth, iFemHeight);
            m_FormIHEinrichten.SizeGripStyle = SizeGripStyle.Hide;
            m_FormIHEinrichten.Text          = "Instandhaltung einrichten";
            m_FormIHEinrichten.Icon          = syneVo.Properties.Resources.Home;
            // The form is shown here, before any control exists, and its size is set again right
            // after, so every control below is added to a window that is already visible.
            m_FormIHEinrichten.Show();
            m_FormIHEinrichten.Size         = new Size (iFemWidth, iFemHeight);
            // FormIHEinrichten_Close is attached to FormClosing, so it runs whenever the window
            // begins to close.
            m_FormIHEinrichten.FormClosing += FormIHEinrichten_Close;
            
            // Parameter
            m_Parameter = new GroupBox();
            m_Parameter.Text     = "Parameter";
            m_Parameter.Location = new Point(iMargin, iLabelDist);
            // Width = 200 + 180 + 3*20/2 = 410. Every later group box copies this width, so
            // changing it widens the whole left column. Textboxes start at X = 200 and are 180
            // wide, ending at 380 inside the box.
            m_Parameter.Width    = iCtlWidth + iCtlWidth2 + (3 * iMargin / 2);
            m_Parameter.Height   = iGBoxWidth;
            m_FormIHEinrichten.Controls.Add (m_Parameter);

            // Benutzer DB Kürzel Label
            m_lblDBBenutzer          = new Label();
            m_lblDBBenutzer.Location = new Point(iMargin, iLabelDist);
            m_lblDBBenutzer.Text     = "Oracle DB Benutzer*:";
            m_lblDBBenutzer.AutoSize = true;
            m_Parameter.Controls.Add (m_lblDBBenutzer);

            // Benutzer DB Kürzel Textbox
            m_tbDBBenutzer              = new TextBox();
            // Only the DB user field is read-only; it shows m_DBBenutzer, while the other fields
            // take user edits that the handlers copy into member fields.
            m_tbDBBenutzer.ReadOnly     = true;
            m_tbDBBenutzer.Location     = new Point(iCtlWidth, m_lblDBBenutzer.Location.Y);
            m_tbDBBenutzer.Width        = iGBoxWidth;
            m_tbDBBenutzer.Text         = m_DBBenutzer;
            m_Parameter.Controls.Add(m_tbDBBenutzer);
            
            // Benutzer virtuelle DB Kürzel Label
            m_lblDBBenutzerVirtuell          = new Label();
            // Each following label takes the previous textbox's Y plus its height plus 10, and its
            // textbox reuses the label's Y, so both sit on one row. With a textbox height of 20
            // the five rows land at 20, 50, 80, 110 and 140, the last ending at 160 inside the
            // 180-high box.
            m_lblDBBenutzerVirtuell.Location = new Point(iMargin, m_tbDBBenutzer.Location.Y + m_tbDBBenutzer.Height + iBord);
            m_lblDBBenutzerVirtuell.Text     = "Oracle DB Virtuell Benutzer*:";
            m_lblDBBenutzerVirtuell.AutoSize = true;
            m_Parameter.Controls.Add (m_lblDBBenutzerVirtuell);

            // Benutzer virtuelle DB Kürzel Textbox
            m_tbDBBenutzerVirtuell              = new TextBox();
            m_tbDBBenutzerVirtuell.Location     = new Point(iCtlWidth, m_lblDBBenutzerVirtuell.Location.Y);
            m_tbDBBenutzerVirtuell.Width        = iGBoxWidth;
            // The default replaces every SACHINFO in the DB user with VIRTUELL, so ABC_SACHINFO
            // becomes ABC_VIRTUELL; a name without SACHINFO is copied unchanged. The replacement
            // is case-sensitive, and a null m_DBBenutzer throws here and ends in the catch block.
            m_tbDBBenutzerVirtuell.Text         = m_DBBenutzer.Replace ("SACHINFO", "VIRTUELL");
            m_Parameter.Controls.Add (m_tbDBBenutzerVirtuell);

            // Tabellenpräfix Label
            m_lblTabellenpraefix          = new Label();
            m_lblTabellenpraefix.Location = new Point(iMargin, m_tbDBBenutzerVirtuell.Location.Y + m_tbDBBenutzerVirtuell.Height + iBord);
            m_lblTabellenpraefix.Text     = "Oracle Tabellen Präfix:";
            m_lblTabellenpraefix.AutoSize = true;
            m_Parameter.Controls.Add (m_lblTabellenpraefix);

            // Tabellenpräfix Textbox
            m_tbTabellenpraefix              = new TextBox();
            m_tbTabellenpraefix.Location     = new Point(iCtlWidth, m_lblTabellenpraefix.Location.Y);
            m_tbTabellenpraefix.Width        = iGBoxWidth;
            m_tbTabellenpraefix.Text         = "_IH_";
            m_Parameter.Controls.Add (m_tbTabellenpraefix);

            // UDV Tabellenpräfix Label
            m_lblUDVTabellenpraefix = new Label();
            m_lblUDVTabellenpraefix.Location = new Point(iMargin, m_tbTabellenpraefix.Location.Y + m_tbTabellenpraefix.Height + iBord);
            m_lblUDVTabellenpraefix.Text    = "UDV Tabellen Präfix:";
            m_lblUDVTabellenpraefix.AutoSize = true;
            m_Parameter.Controls.Add (m_lblUDVTabellenpraefix);

            // UDV Tabellenpräfix Textbox
            m_tbUDVTabellenpraefix          = new TextBox();
            m_tbUDVTabellenpraefix.Location = new Point(iCtlWidth, m_lblUDVTabellenpraefix.Location.Y);
            m_tbUDVTabellenpraefix.Width    = iGBoxWidth;
            // The trailing space in this default is removed by Trim in the OK handler and then
            // added back as exactly one space.
            m_tbUDVTabellenpraefix.Text     = "Instandhaltung > ";
            m_Parameter.Controls.Add (m_tbUDVTabellenpraefix);

            // Strukturcode Label
            m_lblStrukturCode          = new Label();
            m_lblStrukturCode.Location = new Point(iMargin, m_tbUDVTabellenpraefix.Location.Y + m_tbUDVTabellenpraefix.Height + iBord);
            m_lblStrukturCode.Text     = "Strukturcode:";
            m_lblStrukturCode.AutoSize = true;
            m_Parameter.Controls.Add (m_lblStrukturCode);

            // Strukturcode Textbox
            m_tbStrukturCode              = new TextBox();
            m_tbStrukturCode.Location     = new Point(iCtlWidth, m_lblStrukturCode.Location.Y);
            m_tbStrukturCode.Width        = iGBoxWidth;
            m_tbStrukturCode.Text         = "";
            m_Parameter.Controls.Add (m_tbStrukturCode);

            // Virtuelle Benutzer
            m_Virtuell = new GroupBox();
            m_Virtuell.Text = "Benutzer VIRTUELL anlegen";
            // Y = 20 + 180 + 10 = 210. Each group box starts 10 pixels below the bottom of the
            // previous one, so a height change shifts every box beneath it.
            m_Virtuell.Location = new Point(iMargin, m_Parameter.Location.Y + m_Parameter.Height + iBord);
            m_Virtuell.Width = m_Parameter.Width;
            m_Virtuell.Height = iGBoxWidth2;
            m_FormIHEinrichten.Controls.Add(m_Virtuell);

            m_pnlVirtuell = new Panel();
            // The panel sits at (5, 15) inside the box and measures 400 x 140, the box size less
            // 10 in width and 20 in height. With a textbox height of 20 and the default button
            // height of 23, rows land at 20, 50, 80, 113 and 146. The last button ends at 169,
            // past 140, so AutoScroll makes the panel scroll.
            m_pnlVirtuell.Location = new Point(iBord / 2, (3 * iLabelDist / 4));
            m_pnlVirtuell.Height = m_Virtuell.Height - iLabelDist;
            m_pnlVirtuell.Width = m_Virtuell.Width - iBord;
            m_pnlVirtuell.AutoScroll = true;
            m_Virtuell.Controls.Add(m_pnlVirtuell);
            
            // Oracle Tablespace Label
            m_lblTablespace = new Label();
            m_lblTablespace.Location = new Point(iMargin, iLabelDist);
            m_lblTablespace.Text = "ORA Tablespace:";
            m_lblTablespace.AutoSize = true;
            m_pnlVirtuell.Controls.Add(m_lblTablespace);

            // Oracle Tablespace Textbox
            m_tbTablespace = new TextBox();
            m_tbTablespace.Location = new Point(iCtlWidth, m_lblTablespace.Location.Y);
            m_tbTablespace.Width = iGBoxWidth;
            // The default tablespace is the DB user with _SACHINFO removed, so ABC_SACHINFO gives
            // ABC; this too runs before the catch can intervene only if m_DBBenutzer is non-null.
            m_tbTablespace.Text = m_DBBenutzer.Replace ("_SACHINFO", "");
            m_pnlVirtuell.Controls.Add(m_tbTablespace);

            // Oracle Temp-Tablespace Label
            m_lblTempTablespace = new Label();
            m_lblTempTablespace.Location = new Point(iMargin, m_tbTablespace.Location.Y + m_tbTablespace.Height + iBord);
            m_lblTempTablespace.Text = "ORA Temp-Tablespace:";
            m_lblTempTablespace.AutoSize = true;
            m_pnlVirtuell.Controls.Add(m_lblTempTablespace);

            // Oracle Temp-Tablespace Textbox
            m_tbTempTablespace = new TextBox();
            m_tbTempTablespace.Location = new Point(iCtlWidth, m_lblTempTablespace.Location.Y);
            m_tbTempTablespace.Width = iGBoxWidth;
            m_tbTempTablespace.Text = "TEMP";
            m_pnlVirtuell.Controls.Add(m_tbTempTablespace);

            // Benutzerskript Label
            m_lblBenutzerSkript = new Label();
            m_lblBenutzerSkript.Location = new Point(iMargin, m_tbTempTablespace.Location.Y + m_tbTempTablespace.Height + iBord);
            m_lblBenutzerSkript.Text = "ORA Benutzer VIRTUELL";
            m_lblBenutzerSkript.AutoSize = true;
            m_pnlVirtuell.Controls.Add(m_lblBenutzerSkript);

            // Benutzerskript Button
            m_btnBenutzerSkript = new Button();
            m_btnBenutzerSkript.Location = new Point(iCtlWidth, m_lblBenutzerSkript.Location.Y);
            // Each click of the three script buttons generates a new script from the values in the
            // boxes at that moment.
            m_btnBenutzerSkript.Click += btnBenutzerSkript_Click;
            m_btnBenutzerSkript.Width = iGBoxWidth;
            m_btnBenutzerSkript.Text = "Skript erstellen";
            m_pnlVirtuell.Controls.Add(m_btnBenutzerSkript);

            // Virtuelle Tabellenskript Label
            m_lblTabellenSkript = new Label();
            m_lblTabellenSkript.Location = new Point(iMargin, m_btnBenutzerSkript.Location.Y + m_btnBenutzerSkript.Height + iBord);
            m_lblTabellenSkript.Text = "ORA Tabellen";
            m_lblTabellenSkript.AutoSize = true;
            m_pnlVirtuell.Controls.Add(m_lblTabellenSkript);

            // Virtuelle Tabellenskript Button
            m_btnTabellenSkript = new Button();
            m_btnTabellenSkript.Location = new Point(iCtlWidth, m_lblTabellenSkript.Location.Y);
            m_btnTabellenSkript.Click += btnTabellenSkript_Click;
            m_btnTabellenSkript.Width = iGBoxWidth;
            m_btnTabellenSkript.Text = "Skript erstellen";
            m_pnlVirtuell.Controls.Add(m_btnTabellenSkript);

            // Virtuelle Rechteskript Label
            m_lblRechteSkript = new Label();
            m_lblRechteSkript.Location = new Point(iMargin, m_btnTabellenSkript.Location.Y + m_btnTabellenSkript.Height + iBord);
            m_lblRechteSkript.Text = "ORA Rechte";
            m_lblRechteSkript.AutoSize = true;
            m_pnlVirtuell.Controls.Add(m_lblRechteSkript);

            // Virtuelle Rechteskript Button
            m_btnRechteSkript = new Button();
            m_btnRechteSkript.Location = new Point(iCtlWidth, m_lblRechteSkript.Location.Y);
            m_btnRechteSkript.Click += btnRechteSkript_Click;
            m_btnRechteSkript.Width = iGBoxWidth;
            m_btnRechteSkript.Text = "Skript erstellen";
            m_pnlVirtuell.Controls.Add(m_btnRechteSkript);

            // IH Einrichtung
            m_Einrichtung = new GroupBox();
            m_Einrichtung.Text = "Instandhaltung Einrichtung";
            // Y = 210 + 160 + 10 = 380, with a height of 330.
            m_Einrichtung.Location = new Point(iMargin, m_Virtuell.Location.Y + m_Virtuell.Height + iBord);
            m_Einrichtung.Width = m_Virtuell.Width;
            m_Einrichtung.Height = iGBoxWidth3;
            m_FormIHEinrichten.Controls.Add(m_Einrichtung);

            // ORACLE Tabellen anlegen cb
            m_cbORATabellen = new CheckBox();
            // All eight option check boxes start checked and are 410 - 40 = 370 wide. With the
            // default check box height of 24 they stack at 20, 54, 88 and so on up to 258, the
            // last ending at 282 inside the 330-high box.
            m_cbORATabellen.Checked = true;
            m_cbORATabellen.Text = "ORACLE Tabellen anlegen";
            m_cbORATabellen.Width = m_Einrichtung.Width - (2 * iMargin);
            m_cbORATabellen.Location = new Point(iMargin, iLabelDist);
            m_Einrichtung.Controls.Add(m_cbORATabellen);

            // ORACLE Views anlegen cb
            m_cbORAViews = new CheckBox();
            m_cbORAViews.Checked = true;
            m_cbORAViews.Text = "ORACLE Views anlegen";
            m_cbORAViews.Width = m_Einrichtung.Width - (2 * iMargin);
            m_cbORAViews.Location = new Point(iMargin, m_cbORATabellen.Location.Y + m_cbORATabellen.Height + iBord);
            m_Einrichtung.Controls.Add(m_cbORAViews);
            
            // UDV Tabellen anlegen cb
            m_cbUDVTabellen = new CheckBox();
            m_cbUDVTabellen.Checked = true;
            m_cbUDVTabellen.Text = "UDV Tabellen anlegen";
            m_cbUDVTabellen.Width = m_Einrichtung.Width - (2 * iMargin);
            m_cbUDVTabellen.Location = new Point(iMargin, m_cbORAViews.Location.Y + m_cbORAViews.Height + iBord);
            m_Einrichtung.Controls.Add(m_cbUDVTabellen);

            // UDV Felder anlegen cb
            m_cbUDVFelder = new CheckBox();
            m_cbUDVFelder.Checked = true;
            m_cbUDVFelder.Text = "UDV Felder anlegen";
            m_cbUDVFelder.Width = m_Einrichtung.Width - (2 * iMargin);
            m_cbUDVFelder.Location = new Point(iMargin, m_cbUDVTabellen.Location.Y + m_cbUDVTabellen.Height + iBord);
            m_Einrichtung.Controls.Add(m_cbUDVFelder);

            // UDV Filter anlegen cb
            m_cbUDVFilter = new CheckBox();
            m_cbUDVFilter.Checked = true;
            m_cbUDVFilter.Text = "UDV Filter anlegen";
            m_cbUDVFilter.Width = m_Einrichtung.Width - (2 * iMargin);
            m_cbUDVFilter.Location = new Point(iMargin, m_cbUDVFelder.Location.Y + m_cbUDVFelder.Height + iBord);
            m_Einrichtung.Controls.Add(m_cbUDVFilter);

            // UDV Prüfungen anlegen cb
            m_cbUDVPruefungen = new CheckBox();
            m_cbUDVPruefungen.Checked = true;
            m_cbUDVPruefungen.Text = "UDV Prüfungen anlegen";
            m_cbUDVPruefungen.Width = m_Einrichtung.Width - (2 * iMargin);
            m_cbUDVPruefungen.Location = new Point(iMargin, m_cbUDVFilter.Location.Y + m_cbUDVFilter.Height + iBord);
            m_Einrichtung.Controls.Add(m_cbUDVPruefungen);

            // UDV Farbschemata anlegen cb
            m_cbUDVFarbschemata = new CheckBox();
            m_cbUDVFarbschemata.Checked = true;
            m_cbUDVFarbschemata.Text = "UDV Farbschemata anlegen";
            m_cbUDVFarbschemata.Width = m_Einrichtung.Width - (2 * iMargin);
            m_cbUDVFarbschemata.Location = new Point(iMargin, m_cbUDVPruefungen.Location.Y + m_cbUDVPruefungen.Height + iBord);
            m_Einrichtung.Controls.Add(m_cbUDVFarbschemata);

            // UDV Strukturanlegen cb
            m_cbUDVStruktur = new CheckBox();
            m_cbUDVStruktur.Checked = true;
            m_cbUDVStruktur.Text = "UDV Struktur anlegen";
            m_cbUDVStruktur.Width = m_Einrichtung.Width - (2 * iMargin);
            m_cbUDVStruktur.Location = new Point(iMargin, m_cbUDVFarbschemata.Location.Y + m_cbUDVFarbschemata.Height + iBord);
            m_Einrichtung.Controls.Add(m_cbUDVStruktur);

            // Auswahlfelder anlegen cb
            m_cbAuswahlfelder = new CheckBox();
            m_cbAuswahlfelder.Checked = true;
            m_cbAuswahlfelder.Text = "Auswahlfelder anlegen";
            m_cbAuswahlfelder.Width = m_Einrichtung.Width - (2 * iMargin);
            m_cbAuswahlfelder.Location = new Point(iMargin, m_cbUDVStruktur.Location.Y + m_cbUDVStruktur.Height + iBord);
            m_Einrichtung.Controls.Add(m_cbAuswahlfelder);

            // Auskunftssystem einrichten
            m_Auskunft = new GroupBox();
            m_Auskunft.Text = "Auskunftssystem einrichten";
            // Y = 380 + 330 + 10 = 720 with height 200, so the box ends at 920, within the 980
            // window height that includes the frame.
            m_Auskunft.Location = new Point(iMargin, m_Einrichtung.Location.Y + m_Einrichtung.Height + iBord);
            m_Auskunft.Width = m_Einrichtung.Width;
            m_Auskunft.Height = iBtnWidth;
            m_FormIHEinrichten.Controls.Add(m_Auskunft);

            m_pnlAuskunft = new Panel();
            // Same inset as the virtual user panel, which gives 400 x 180.
            m_pnlAuskunft.Location = new Point(iBord / 2, (3 * iLabelDist / 4));
            m_pnlAuskunft.Height = m_Auskunft.Height - iLabelDist;
            m_pnlAuskunft.Width = m_Auskunft.Width - iBord;
            m_pnlAuskunft.AutoScroll = true;
            m_Auskunft.Controls.Add(m_pnlAuskunft);

            // Parameter Sparte imgen
            m_btnSparte = new Button();
            m_btnSparte.Location = new Point(iMargin, iLabelDist);
            m_btnSparte.Click += btnSparte_Click;
            // Width = 410 - 20 - 3*(20/2) = 360, where 20/2 is integer division giving 10; the
            // same formula sizes every button and the to-do box here. With a button height of 23,
            // the seven buttons sit at 20, 53 and so on up to 218, and the to-do box spans 251 to
            // 351. That is well below the panel's 180, so this panel scrolls too.
            m_btnSparte.Width = m_Auskunft.Width - iMargin - 3*(iMargin / 2);
            m_btnSparte.Text = "Parameter: Sparte VIRTUELL einfügen";
            m_pnlAuskunft.Controls.Add(m_btnSparte);

            // Parameter Symbol imgen
            m_btnSymbolVirtuell = new Button();
            m_btnSymbolVirtuell.Location = new Point(iMargin, m_btnSparte.Location.Y + m_btnSparte.Height + iBord);
            m_btnSymbolVirtuell.Click += btnSymbolVirtuell_Click;
            m_btnSymbolVirtuell.Width = m_Auskunft.Width - iMargin - 3 * (iMargin / 2);
            m_btnSymbolVirtuell.Text = "Parameter: Virtuelles Symbol einfügen";
            m_pnlAuskunft.Controls.Add(m_btnSymbolVirtuell);

            // Parameter MapGuide imgen
            m_btnMapGuideSymbol = new Button();
            m_btnMapGuideSymbol.Location = new Point(iMargin, m_btnSymbolVirtuell.Location.Y + m_btnSymbolVirtuell.Height + iBord);
            m_btnMapGuideSymbol.Click += btnMapGuideSymbol_Click;
            m_btnMapGuideSymbol.Width = m_Auskunft.Width - iMargin - 3 * (iMargin / 2);
            m_btnMapGuideSymbol.Text = "Parameter: MapGuide Symbol einfügen";
            m_pnlAuskunft.Controls.Add(m_btnMapGuideSymbol);

            // Themen
            m_btnThemen = new Button();
            m_btnThemen.Location = new Point(iMargin, m_btnMapGuideSymbol.Location.Y + m_btnMapGuideSymbol.Height + iBord);
            m_btnThemen.Click += btnThemen_Click;
            m_btnThemen.Width = m_Auskunft.Width - iMargin - 3 * (iMargin / 2);
            m_btnThemen.Text = "Themen: Vorlagedatei erzeugen (Einträge müssen übernommen werden)";
            m_pnlAuskunft.Controls.Add(m_btnThemen);

            // MapGuide Feature Source
            m_btnMapGuide = new Button();
            m_btnMapGuide.Location = new Point(iMargin, m_btnThemen.Location.Y + m_btnThemen.Height + iBord);
            m_btnMapGuide.Click += btnMapGuide_Click;
            m_btnMapGuide.Width = m_Auskunft.Width - iMargin - 3 * (iMargin / 2);
            m_btnMapGuide.Text = "MapGuide: Feature Source eintragen";
            m_pnlAuskunft.Controls.Add(m_btnMapGuide);

            // Projektdatei
            m_btnProjekt = new Button();
            m_btnProjekt.Location = new Point(iMargin, m_btnMapGuide.Location.Y + m_btnMapGuide.Height + iBord);
            m_btnProjekt.Click += btnProjekt_Click;
            m_btnProjekt.Width = m_Auskunft.Width - iMargin - 3 * (iMargin / 2);
            m_btnProjekt.Text = "Projektdatei: Datei anlegen";
            m_pnlAuskunft.Controls.Add(m_btnProjekt);

            // Skripte Erstellung
            m_btnSkripte = new Button();
            m_btnSkripte.Location = new Point(iMargin, m_btnProjekt.Location.Y + m_btnProjekt.Height + iBord);
            m_btnSkripte.Click += btnSkripte_Click;
            m_btnSkripte.Width = m_Auskunft.Width - iMargin - 3 * (iMargin / 2);
            m_btnSkripte.Text = "Skripte: Virtuelle Symbole Erzeugen und Ausspielen Dateien anlegen";
            m_pnlAuskunft.Controls.Add(m_btnSkripte);

            // Ausspielung
            m_btnAusspielung = new Button();
            m_btnAusspielung.Location = new Point(iMargin, m_btnSkripte.Location.Y + m_btnSkripte.Height + iBord);
            m_btnAusspielung.Click += btnAusspielung_Click;
            m_btnAusspielung.Width = m_Auskunft.Width - iMargin - 3 * (iMargin / 2);
            m_btnAusspielung.Text = "Ausspielung: Vorlagedatei erzeugen (Einträge müssen übernommen werden)";
            m_pnlAuskunft.Controls.Add(m_btnAusspielung);

            // Aufgabenliste
            m_tbTodo          = new TextBox();
            m_tbTodo.ReadOnly = true;
            m_tbTodo.Multiline = true;
            m_tbTodo.Location = new Point(iMargin, m_btnAusspielung.Location.Y + m_btnAusspielung.Height + iBord);
            m_tbTodo.Width    = m_Auskunft.Width - iMargin - 3 * (iMargin / 2);
            m_tbTodo.Height   = iMemoHeight;
            // The to-do text is fetched once, when the dialog is built; nothing here refreshes it
            // later.
            m_tbTodo.Text = GibTodoText();
            m_pnlAuskunft.Controls.Add(m_tbTodo);

            // OK Button
            m_btnOK = new Button();
            // X = 20 + 410 + 10 = 440, to the right of the parameter box; Y = 20 + 10/2 = 25.
            m_btnOK.Location = new Point(m_Parameter.Location.X + m_Parameter.Width + iBord, iLabelDist + (iVert / 2));
            m_btnOK.Click += btnOK_Click;
            // Width is the client width minus 460 (margin 20, box 410, gap 10 on the left), which
            // leaves a 20-pixel right margin. ClientSize excludes the frame, so the exact width
            // depends on the border size.
            m_btnOK.Width = (m_FormIHEinrichten.ClientSize.Width - m_Parameter.Width - (2 * iMargin) - iBord);
            m_btnOK.Height = iBtnHeight;
            m_btnOK.Text = "OK";
            m_FormIHEinrichten.Controls.Add(m_btnOK);

            // Abbrechen Button
            m_btnAbbrechen = new Button();
            // Placed 30 + 10 below OK, at Y = 65, with the same X and width.
            m_btnAbbrechen.Location = new Point(m_btnOK.Location.X, m_btnOK.Location.Y + m_btnOK.Height + iVert);
            m_btnAbbrechen.Click += btnAbbrechen_Click;
            m_btnAbbrechen.Width = m_btnOK.Width;
            m_btnAbbrechen.Height = iBtnHeight;
            m_btnAbbrechen.Text = "Abbrechen";
            m_FormIHEinrichten.Controls.Add(m_btnAbbrechen);

            // Logo
            m_Logo          = new PictureBox();
            // Bottom-right anchoring keeps the logo's distance to the bottom and right edges of
            // the client area fixed.
            m_Logo.Anchor   = AnchorStyles.Bottom | AnchorStyles.Right;
            m_Logo.Image    = syneVo.Properties.Resources.Cosl_Sys3;
            // The logo is a square whose side equals the OK button width, with its bottom edge 20
            // pixels above the bottom of the client area.
            m_Logo.Location = new System.Drawing.Point(m_btnOK.Location.X, m_FormIHEinrichten.ClientSize.Height - m_btnOK.Width - iLabelDist);
            m_Logo.Name     = "pictureBox";
            m_Logo.Size     = new Size(m_btnOK.Width, m_btnOK.Width);
            m_Logo.SizeMode = PictureBoxSizeMode.CenterImage;
            m_Logo.TabIndex = 3;
            m_Logo.TabStop  = false;
            // This second SizeMode assignment replaces the CenterImage value set above, so the
            // image is stretched to fill the square.
            m_Logo.SizeMode = PictureBoxSizeMode.StretchImage;
            m_FormIHEinrichten.Controls.Add(m_Logo);

            // This runs last, after the size and all controls are set, with the customer
            // parameters of the main form.
            DiensteAllgemein.FormPositionLesen(m_FormIHEinrichten, m_FormHaupt.m_DBParaKunde);
         }
         catch (Exception ex) {
            if (m_Log != null) {
               m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("Beim Erzeugen der Form ist ein Fehler aufgetreten! Ausnahme:\r\n\r\n{0}\r\n", ex.ToString()));
            }
            return false;
         }
         return true;
      }
      
      /// <summary>
      /// Runs the whole setup from the dialog's values. Missing starred fields and a failed setup
      /// both leave the dialog open; only a successful run reaches the DialogResult assignment.
      /// </summary>
      private void btnOK_Click (object sender, EventArgs e)
      {
         // When fields are missing, the method returns with the form still open.
         if (!PflichtFelderGefuellt()) {
            SYVELIO.MeldungsFenster.Zeigen ("Bitte füllen Sie die mit * gekennzeichneten Felder!");
            return;
         }
         
         // DB Parameter holen
         using (new SYVELIO.WarteMausZeiger(m_FormHaupt)) {
            // These assignments come before IHEinrichten, so the values typed into the dialog are
            // in the member fields when the setup runs. The wait cursor lasts for the whole block
            // and is disposed when the using block is left, also on the early return.
            m_DBBenutzerVirtuell = m_tbDBBenutzerVirtuell.Text;
            m_DBTabellenPraefix = m_tbTabellenpraefix.Text;
            // Trim then one space: "Instandhaltung > " stays the same, "  IH  " becomes "IH ", and
            // an empty box becomes a single space.
            m_UDVTabellenPraefix = m_tbUDVTabellenpraefix.Text.Trim() + " ";
            m_StrukturCode       = m_tbStrukturCode.Text;

            if (m_Log != null) {
               m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, String.Format("--- Beginne IH Einrichtung ---"));
            }

            if (!IHEinrichten()) {
               if (m_Log != null) {
                  m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Fehler, String.Format("Beim Einrichten der Instandhaltung ist ein Fehler aufgetreten!"));
               }
               // On failure m_fgZeigeLog is set and the method returns without setting
               // DialogResult.
               m_fgZeigeLog = true;
               return;
            }

            if (m_Log != null) {
               m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.Information, String.Format("--- Ende IH Einrichtung ---"));
            }
         }

         // The OK result is set only after the setup: it closes the dialog, and closing ends the
         // connections (Beenden); Mono raises the closing events as soon as the result is set.
         if (m_FormIHEinrichten != null) {
            m_FormIHEinrichten.DialogResult = DialogResult.OK;
         }
      }

      /// <summary>
      /// Sets Cancel when the form exists, then calls Beenden in every case, even when the form
      /// reference is null.
      /// </summary>
      private void btnAbbrechen_Click(object sender, EventArgs e)
      {
         if (m_FormIHEinrichten != null) {
            m_FormIHEinrichten.DialogResult = DialogResult.Cancel;
         }
         Beenden ();
      }
      #endregion


      #region Skriptausgabe

      /// <summary>
      /// Beyond the starred fields this script needs both tablespace names; a blank or
      /// whitespace-only entry stops it with a message before anything is copied.
      /// </summary>
      private void btnBenutzerSkript_Click(object sender, EventArgs e)
      {
         if (!PflichtFelderGefuellt()) {
            SYVELIO.MeldungsFenster.Zeigen ("Bitte füllen Sie die mit * gekennzeichneten Felder!");
            return;
         }
         if (String.IsNullOrWhiteSpace(m_tbTablespace.Text)) {
            SYVELIO.MeldungsFenster.Zeigen("Bitte tragen Sie den Oracle Tablespace ein!");
            return;
         }
         if (String.IsNullOrWhiteSpace(m_tbTempTablespace.Text)) {
            SYVELIO.MeldungsFenster.Zeigen("Bitte tragen Sie den Oracle Temp-Tablespace ein!");
            return;
         }

         // The three values are copied into member fields before GibBenutzerVirtuellSkript is
         // called, the same copy-then-generate order the OK handler uses.
         m_DBBenutzerVirtuell = m_tbDBBenutzerVirtuell.Text;
         m_DBTablespace = m_tbTablespace.Text;
         m_DBTempTablespace = m_tbTempTablespace.Text;
         string skript = GibBenutzerVirtuellSkript();

         // A new GUID names each file, so repeated clicks write separate files in the temp folder
         // instead of overwriting one. Encoding.Default writes in the system's default code page
         // on .NET Framework. Notepad is started with the file path as its argument.
         var fn = Path.Combine(Path.GetTempPath(), String.Format("{0}.txt", Guid.NewGuid().ToString()));
         var sw = new StreamWriter(fn, false, Encoding.Default);
         sw.Write(skript);
         sw.Flush();
         sw.Close();
         System.Diagnostics.Process.Start("notepad.exe", fn);
      }

      /// <summary>
      /// Same flow as the user script but without the tablespace checks; only the virtual user is
      /// copied before generating.
      /// </summary>
      private void btnTabellenSkript_Click(object sender, EventArgs e)
      {
         if (!PflichtFelderGefuellt()) {
            SYVELIO.MeldungsFenster.Zeigen ("Bitte füllen Sie die mit * gekennzeichneten Felder!");
            return;
         }

         m_DBBenutzerVirtuell = m_tbDBBenutzerVirtuell.Text;
         string skript = GibTabellenVirtuellSkript();

         var fn = Path.Combine(Path.GetTempPath(), String.Format("{0}.txt", Guid.NewGuid().ToString()));
         var sw = new StreamWriter(fn, false, Encoding.Default);
         sw.Write(skript);
         sw.Flush();
         sw.Close();
         System.Diagnostics.Process.Start("notepad.exe", fn);
      }

      /// <summary>
      /// Like the table script: the starred fields are checked, the virtual user is copied, and the
      /// script is written to a GUID-named temp file and opened in Notepad.
      /// </summary>
      private void btnRechteSkript_Click(object sender, EventArgs e)
      {
         if (!PflichtFelderGefuellt()) {
            SYVELIO.MeldungsFenster.Zeigen ("Bitte füllen Sie die mit * gekennzeichneten Felder!");
            return;
         }

         m_DBBenutzerVirtuell = m_tbDBBenutzerVirtuell.Text;
         string skript = GibRechteVirtuellSkript();

         var fn = Path.Combine(Path.GetTempPath(), String.Format("{0}.txt", Guid.NewGuid().ToString()));
         var sw = new StreamWriter(fn, false, Encoding.Default);
         sw.Write(skript);
         sw.Flush();
         sw.Close();
         System.Diagnostics.Process.Start("notepad.exe", fn);
      }
      #endregion

      #region Parameter Sachobjektdatei

      /// <summary>
      /// Connects to the parameter database, runs the generated Sparte statements, and closes the
      /// connection whether or not they succeeded.
      /// </summary>
      private void btnSparte_Click(object sender, EventArgs e)
      {
         if (!PflichtFelderGefuellt()) {
            SYVELIO.MeldungsFenster.Zeigen ("Bitte füllen Sie die mit * gekennzeichneten Felder!");
            return;
         }
         // The Sparte parameters carry the virtual user, so it is taken over from its textbox.
         m_DBBenutzerVirtuell = m_tbDBBenutzerVirtuell.Text;
         if (!VerbindeParameter()) {
            SYVELIO.MeldungsFenster.Zeigen("Verbindung zur Parameter.mdb konnte nicht hergestellt werden!");
         }
         else {
            // The generated SQL holds several statements, each ending with ';' at the end of its
            // line (the connection string value holds ';' itself). Each piece is executed
            // separately against the parameter database. A trailing ';' produces an empty last
            // piece, which is passed along as well.
            string[] sqls = System.Text.RegularExpressions.Regex.Split(GibSparteSQL(), @";\s*$", System.Text.RegularExpressions.RegexOptions.Multiline);
            if (!SQLsAusfuehren(sqls, m_DBParameter))
            {
               SYVELIO.MeldungsFenster.Zeigen("Sparte VIRTUELL konnte nicht in die Parameter.mdb eingefügt werden!");
            }
         }
         // The ?. skips the call when m_DBParameter is null. Otherwise the connection is closed
         // after a failed connect, a failed execution or success alike.
         m_DBParameter?.Schliessen();
      }

      /// <summary>
      /// Unlike the Sparte handler, this one copies no textbox value and runs the generated SQL as
      /// a single statement through SQLAusfuehren.
      /// </summary>
      private void btnSymbolVirtuell_Click(object sender, EventArgs e)
      {
         if (!PflichtFelderGefuellt()) {
            SYVELIO.MeldungsFenster.Zeigen ("Bitte füllen Sie die mit * gekennzeichneten Felder!");
            return;
         }
         if (!VerbindeParameter()) {
            SYVELIO.MeldungsFenster.Zeigen("Verbindung zur Parameter.mdb konnte nicht hergestellt werden!");
         }
         else {
            string sql = GibVirtuelleSymboleSQL();
            if (!SQLAusfuehren(sql, m_DBParameter))
            {
               SYVELIO.MeldungsFenster.Zeigen("Definition des virtuellen Symboles konnte nicht in die Parameter.mdb eingefügt werden!");
            }
         }
         // As in the Sparte handler, the connection is closed on every path when m_DBParameter is
         // not null.
         m_DBParameter?.Schliessen();
      }
      #endregion
   }
}
