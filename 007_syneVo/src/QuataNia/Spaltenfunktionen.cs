using System;
using System.Linq;

namespace QuataNia
{
    /// <summary>
    /// Holds the state of one dialog: the connections, the selected arrangement name with its
    /// working field lists, and every control, which FormSpaltenanordnungenVerwaltenAufbauen
    /// creates and the handlers reach through these fields.
    /// </summary>
    public class Spaltenfunktionen
    {
        /// <summary>
        /// Source of the arrangement list m_Spaltenanordnungen, the connection strings and the
        /// save, delete, insert and copy operations this dialog calls.
        /// </summary>
        private syneVo.FormHaupt m_FormHaupt;               // Verweis auf übergeordnete Form
        private SYVELIO.Log m_Log;                             // Log für die Anwendung
        /// <summary>
        /// Built in the constructor from the temp folder and the start time, so instances started
        /// in different seconds write separate files.
        /// </summary>
        private string m_LogDatei;                         // Pfad und Dateiname der Jourdatei für Meldungen

        /// <summary>
        /// Set only in Beenden when storing the form position fails; OeffneLog opens the log for
        /// the user only then.
        /// </summary>
        private bool m_fgZeigeLog;                         // Steuerungsvariable für Einblenden des Logs im Fehlerfall
        /// <summary>
        /// Keeps OeffneLog from launching the viewer a second time.
        /// </summary>
        private bool m_fgLogAngezeigt;                    // Log wird gerade angezeigt

        /// <summary>
        /// DatenQuelleVerbinden replaces this with a new factory connected to the data source it
        /// resolves.
        /// </summary>
        private SYVELIO.DBFactory m_DB;                        // DB Objekt für die Verbindung mit der Datenquelle
        private SYVELIO.DB m_DBPara;                           // DB Objekt für die Verbindung mit der zentralen Datenbank mdbPara
        private string m_MDBParaPfad;                      // Pfad zur Parameterdatenbank
        /// <summary>
        /// Own connection on the customer settings database, separate from FormHaupt.m_DBParaKunde;
        /// HoleAnordnungsnamen reads and KundenParaSQLsAusfuehren writes through it.
        /// </summary>
        private SYVELIO.DB m_DBParaKunde;                      // DB Objekt für die Verbindung mit der Kundeneinstellungsdatenbank
        private string m_MDBParaKundePfad;                 // Pfad zur Kundeneinstellungsdatenbank

        /// <summary>
        /// Created anew on every import from the file picked in btnImport_Click;
        /// SicherungenEinlesen is the method that queries it.
        /// </summary>
        private SYVELIO.DB m_DBParaKundeSicherung;             // DB Objekt für die Verbindung mit der zu importierenden Kundeneinstellungsdatenbank
        /// <summary>
        /// Insert statements built by SicherungenSQLsErstellen and run together in one transaction
        /// by KundenParaSQLsAusfuehren.
        /// </summary>
        private System.Collections.Generic.List<string> m_SQLs; // Liste der SQLs

        /// <summary>
        /// Users offered in m_cbBenutzer, in combo order after the empty first item;
        /// btnBenutzer_Click maps the combo text back to a login name through m_AngezeigterName.
        /// </summary>
        private System.Collections.Generic.List<Benutzer> m_Benutzer;
        /// <summary>
        /// Trimmed name, or "" when nothing is selected; handlers find the arrangement by comparing
        /// it with the trimmed m_Name of each entry in m_FormHaupt.m_Spaltenanordnungen.
        /// </summary>
        private string m_AktuellerEintrag;                 // der aktuell selektierte Eintrag
        /// <summary>
        /// Set and cleared together with the control lock by the two
        /// UngespeicherteAenderungenIndikator methods.
        /// </summary>
        private bool m_fgUngespeicherteAenderung;          // Zeigt an ob es ungespeicherte Änderungen gibt, die dem Anwender bei selektierten Einträgen angeboten werden sollen

        /// <summary>
        /// Object from m_FormHaupt.m_Spaltenanordnungen returned by HoleAusgewaehlteAnordnung;
        /// LadeSpaltenKonfig reads its m_Felder, and null only empties the two column list views.
        /// </summary>
        private syneVo.Spaltenanordnung m_AktuelleAnordnung;                // aktuell ausgewählte Spaltenanordnung
        /// <summary>
        /// Hidden fields in the order shown in m_lvAusgeblendet, not counting its group header
        /// rows; each entry is kept at m_Visible false.
        /// </summary>
        private System.Collections.Generic.List<syneVo.Feldkonfig> m_AktuellAusgeblendeteSpalten;            // aktuell angezeigte Spaltenanordnung
        /// <summary>
        /// Visible fields in display order, one per row of m_lvEingeblendet; each entry is kept at
        /// m_Visible true, and SetzeDisplayIndexNeu keeps their DisplayIndex values ascending along
        /// the list.
        /// </summary>
        private System.Collections.Generic.List<syneVo.Feldkonfig> m_AktuellEingeblendeteSpalten;             // aktuell angezeigte Spaltenanordnung

        /// <summary>
        /// Height never changes, since minimum and maximum size are both set to it.
        /// </summary>
        private int m_FormHoehe = 775;                     // Höhe der Form für den aktuell anzeigten Inhalt
        /// <summary>
        /// Full width with the configuration group box shown; without it the form is 1480 - 900 -
        /// 10 = 570 pixels wide.
        /// </summary>
        private int m_FormWeite = 1480;                     // Breite der Form für den aktuell anzeigten Inhalt
        private int m_xRand = 20;                          // Rand der Form links sowie Mindestrands für Controls links
        private int m_yRand = 20;                          // Rand der Form oben sowie Mindestrands für Controls oben
        private int m_xAbstand = 10;                       // Mindestabstand der Controls untereinander
        private int m_yAbstand = 10;                       // Mindestabstand der Controls untereinander
        /// <summary>
        /// Also the width of m_gbBenutzer and m_gbSichern; 400 - 2 * 20 gives the 360-pixel width
        /// of the name box and the arrangement list.
        /// </summary>
        private int m_gbWeite = 400;                       // Breite der Group boxes für die Spaltenanordnungsübersicht, neue Spaltenanordnung sowie Aktionsbuttons
        private int m_gbWeiteGross = 900;                  // Breite der Group box mit der Spaltenkonfiguration der ausgesuchten Spaltenanordnung
        private int m_lvHoehe = 440;                       // Höhe der Listview mit den Spaltenanordnungen im Struktruteil oben
        private int m_lvBreitenDifferenz = 100;            // Differenz zwischen der Gesamtbreite der Group box und der Breite der Listview
        private int m_gbSpaltenanordnungenHoehe = 560;     // Höhe der Spaltenanordnungs-group box
        private int m_gbBenutzerHoehe = 60;                // Höhe der group box mit der Benutzerauswahl für die Spaltenanordnung
        private int m_btnHoehe = 25;                       // Höhe der Buttons im Struktruteil unter der Spaltenanordnungsübersicht
        /// <summary>
        /// Also the height of the four arrow buttons, which take half of it, 25 pixels, as their
        /// width.
        /// </summary>
        private int m_btnWeite = 50;                       // Breite der Buttons im rechten Teil der group box Spalten zum Ein- und Ausblenden sowie Hoch- und Runterziehen 
        /// <summary>
        /// Width of the right-hand action buttons and both Alles buttons; m_gbSpalten is placed one
        /// such width plus two gaps right of the arrangements box to leave room for the action
        /// column.
        /// </summary>
        private int m_btnWeiteGross = 100;                 // Breite der Buttons im rechten Teil der group box Spalten zum Ein- und Ausblenden sowie Hoch- und Runterziehen 
        private System.Windows.Forms.Form m_FormSpaltenanordnungenVerwalten;    // Control für die Form, die die Spaltenanordnungsverwaltung aufnimmt
        private System.Windows.Forms.GroupBox m_gbSpaltenanordnungen;            // Control für die Group box, die die Liste der Eingaben beherbergt
        private System.Windows.Forms.Label m_lblNeueAnordnung;                   // Control für das Label über der Textbox zur Eingabe einer neuen Spaltenanordnung
        private System.Windows.Forms.TextBox m_tbNeueAnordnung;                  // Control für die Textbox, die die Eingabe einer neuen Spaltenanordnung aufnimmt
        private System.Windows.Forms.Label m_lblAnordnungen;                     // Control für das Label über der Liste der vorhandenen Spaltenanordnungen
        private System.Windows.Forms.ListView m_lvAnordnungen;                   // Control für die Liste der vorhandenen Spaltenanordnungen
        private System.Windows.Forms.CheckBox m_cbStartAnordnung;                // Control für die Checkbox mit der Entscheidung ob die neue Spaltenanordnung bei der Eröffnung einer Maske als Standard verwendet werden soll
        private System.Windows.Forms.Button m_btnKonfig;                         // Control für den Button, mit dem die Anzeige der group box für die Spaltenanordnungskonfiguration ein- und ausgeblendet wird

        private System.Windows.Forms.GroupBox m_gbBenutzer;                      // Control für die Group box, die die Benutzerauswahl beherbergt
        private System.Windows.Forms.ComboBox m_cbBenutzer;                      // Control für die ComboBox für die Benutzerauswahl
        private System.Windows.Forms.Button m_btnBenutzer;                       // Control für den Button, um die ausgewählte Spaltenanordnung an den ausgewählten Benutzer zu schicken

        private System.Windows.Forms.GroupBox m_gbSichern;                       // Control für die Group box, die die Sicherungs- und Importbuttons beherbergt
        private System.Windows.Forms.Button m_btnSichern;                        // Control für den Button, um alle Spaltenanordnungen des Benutzers zu sichern
        private System.Windows.Forms.Button m_btnImport;                         // Control für den Button, um Spaltenanordnungen aus anderen Kundeneinstellungsdbs zu importieren

        private System.Windows.Forms.GroupBox m_gbSpalten;                       // Control für die Group box, die Controls zu der Anordnung/Nichtanordnung der Spalten beherbergt
        private System.Windows.Forms.Label m_lblAusgeblendet;                    // Control für das Label über der Listview der ausgeblendeten Spalten
        private System.Windows.Forms.Button m_btnAllesEinblenden;                // Control für den Button, um alle ausgeblendeten Spalten sichtbar zu machen
        private System.Windows.Forms.ListView m_lvAusgeblendet;                  // Control für das Listview mit den ausgeblendeten Spalten
        private System.Windows.Forms.Button m_btnEinblenden;                     // Control für den Button für die aktuell ausgewählten Spalten sichtbar zu machen
        private System.Windows.Forms.Button m_btnAusblenden;                     // Control für den Button für die aktuell ausgewählten Spalten unsichtbar zu machen
        private System.Windows.Forms.Label m_lblEingeblendet;                    // Control für das Label über der Listview der eingeblendeten Spalten
        private System.Windows.Forms.Button m_btnAllesAusblenden;                // Control für den Button, um alle eingeblendeten Spalten unsichtbar zu machen
        private System.Windows.Forms.ListView m_lvEingeblendet;                  // Control für das Listview mit den eingeblendeten Spalten
        private System.Windows.Forms.Button m_btnNachOben;                       // Control für den Button zum nachoben ziehen der ausgewählten Spalten
        private System.Windows.Forms.Button m_btnNachUnten;                      // Control für den Button zum nachunten ziehen der ausgewählten Spalten

        private System.Windows.Forms.Button m_btnNeu;                            // Control für den Button, um Aktionen für eine neue Spaltenanordnung vorbereiten zu können
        private System.Windows.Forms.Button m_btnSpeichern;                      // Control für den Button, um einen neue Spaltenanordnung anzulegen bzw. eine geänderte Anordnung zu speichern oder zu überschreiben
        private System.Windows.Forms.Button m_btnZuruecksetzen;                  // Control für den Button, um Aktivitäten zurück zu setzen
        private System.Windows.Forms.Button m_btnKopieren;                       // Control für den Button, um eine Anordnung zu kopieren und unter diesem Namen zu speichern
        private System.Windows.Forms.Button m_btnLoeschen;                       // Control für den Button, um eine aktuell ausgewählte Anordnung zu löschen
        private System.Windows.Forms.Button m_btnSchliessen;                     // Control für den Button, um das Fenster zu schliessen    

        private System.Windows.Forms.PictureBox m_Logo;         // Control für das Firmenlogo
        /// <summary>
        /// Creates the log, then opens three connections of its own by copying provider and
        /// connection strings from FormHauptEin, whose m_DB, m_DBPara and m_DBParaKunde must
        /// therefore already be set up.
        /// </summary>
        public Spaltenfunktionen(syneVo.FormHaupt FormHauptEin)
        {
            // The name carries year, two-digit month, day, hour, minute and second, giving a file
            // like Spaltenfunktionen_YYYY-MM-DD_hh-mm-ss.log in the user's temp folder.
            m_LogDatei = System.IO.Path.Combine(System.IO.Path.GetTempPath(), string.Format("Spaltenfunktionen_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}.log", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second));
            m_Log = new SYVELIO.Log(m_LogDatei, SYVELIO.Log.Stufe.Minimal);
            m_fgZeigeLog = false;
            m_fgLogAngezeigt = false;

            m_FormHaupt = FormHauptEin;

            // m_DB goes through the provider-aware factory with provider and string; the two
            // parameter databases below use SYVELIO.DB with a connection string alone.
            m_DB = new SYVELIO.DBFactory();
            m_DB.VerbindungsString = m_FormHaupt.m_DB.VerbindungsString;
            m_DB.Provider = m_FormHaupt.m_DB.Provider;
            m_DB.Verbinden(m_DB.Provider, m_DB.VerbindungsString);
            m_DBPara = new SYVELIO.DB();
            m_DBPara.VerbindungsString = m_FormHaupt.m_DBPara.VerbindungsString;
            m_DBPara.Verbinden(m_DBPara.VerbindungsString);
            m_MDBParaPfad = m_FormHaupt.m_MDBParaPfad;
            m_DBParaKunde = new SYVELIO.DB();
            m_DBParaKunde.VerbindungsString = m_FormHaupt.m_DBParaKunde.VerbindungsString;
            m_DBParaKunde.Verbinden(m_DBParaKunde.VerbindungsString);
            m_MDBParaKundePfad = m_FormHaupt.m_MDBParaKundePfad;
            m_SQLs = new System.Collections.Generic.List<string>();
        
            // Nothing selected yet; the form build fills this from FormHaupt's current arrangement
            // if there is one.
            m_AktuellerEintrag = "";
            m_fgUngespeicherteAenderung = false;
        }

        #region Form erstellen und aufrufen

        /// <summary>
        /// Builds the dialog, shows it modally and returns true once it has been closed; false only
        /// when building failed, after showing a message box.
        /// </summary>
        public bool SpaltenanordnungenVerwalten()
        {
            if (!FormSpaltenanordnungenVerwaltenAufbauen())
            {
                SYVELIO.MeldungsFenster.Zeigen("Form konnte nicht aufgebaut werden!");
                return false;
            }
            // FormSpaltenanordnungenVerwaltenAufbauen has already called Show(), and Windows Forms
            // refuses ShowDialog on a form that is already visible, so the form is hidden first.
            m_FormSpaltenanordnungenVerwalten.Visible = false;
            // Mono sperrt beim ShowDialog alle offenen Fenster, auch dieses schon einmal gezeigte: beim Anzeigen freigeben
            m_FormSpaltenanordnungenVerwalten.VisibleChanged += (s, e) => { if (m_FormSpaltenanordnungenVerwalten.Visible) m_FormSpaltenanordnungenVerwalten.Enabled = true; };
            // Blocks until the form closes; the FormClosing handler then runs Beenden.
            m_FormSpaltenanordnungenVerwalten.ShowDialog();

            return true;
        }

        // Aufbau der form zur Verwaltung der Spaltenanordnungen
        private bool FormSpaltenanordnungenVerwaltenAufbauen()
        {
            // Any exception while building the form is logged at high importance and turns into
            // false, after which the caller shows its own message.
            try
            {
                ///////////////////////////////////////
                // so soll hinterher die Form aussehen
                ///////////////////////////////////////

                //// Struktur 
                //// oben: bestehende Spaltenanordnungen, Neue Spaltenanordnung anlegen, Buttons
                //// Mitte: Konfigurationsbereich für die Spaltenanordnung

                /////////////////////////////////////
                // m_FormSpaltenanordnungenVerwalten
                /////////////////////////////////////
                m_FormSpaltenanordnungenVerwalten = new System.Windows.Forms.Form();
                // Minimum and maximum size are set equal, so the user cannot resize the window.
                m_FormSpaltenanordnungenVerwalten.Name = "FormSpaltenanordnungenVerwalten";
                m_FormSpaltenanordnungenVerwalten.MaximizeBox = false;
                m_FormSpaltenanordnungenVerwalten.MinimizeBox = false;
                m_FormSpaltenanordnungenVerwalten.MaximumSize = new System.Drawing.Size(m_FormWeite, m_FormHoehe);
                m_FormSpaltenanordnungenVerwalten.MinimumSize = new System.Drawing.Size(m_FormWeite, m_FormHoehe);
                m_FormSpaltenanordnungenVerwalten.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
                m_FormSpaltenanordnungenVerwalten.Text = "Spaltenanordnungen verwalten";
                m_FormSpaltenanordnungenVerwalten.Icon = syneVo.Properties.Resources.Home;
                // The form is shown before any control exists; SpaltenanordnungenVerwalten hides
                // it again before the modal ShowDialog.
                m_FormSpaltenanordnungenVerwalten.Show();
                m_FormSpaltenanordnungenVerwalten.Size = new System.Drawing.Size(m_FormWeite, m_FormHoehe);


                ///////////////////////////////////
                // m_gbSpaltenanordnungen
                ///////////////////////////////////
                m_gbSpaltenanordnungen = new System.Windows.Forms.GroupBox();
                m_gbSpaltenanordnungen.Text = "Spaltenanordnungen";
                // Group box at (20, 20), 400 by 560 pixels.
                m_gbSpaltenanordnungen.Location = new System.Drawing.Point(this.m_xRand, this.m_yRand);
                m_gbSpaltenanordnungen.Width = this.m_gbWeite;
                m_gbSpaltenanordnungen.Height = this.m_gbSpaltenanordnungenHoehe;
                m_FormSpaltenanordnungenVerwalten.Controls.Add(m_gbSpaltenanordnungen);

                ///////////////////////////////////////////////////
                // Label mit der Eingabebox und den Textboxen 
                ///////////////////////////////////////////////////
                m_lblNeueAnordnung = new System.Windows.Forms.Label();
                m_lblNeueAnordnung.AutoSize = true;
                m_lblNeueAnordnung.Text = "Name";
                // Coordinates inside a group box are relative to the box, so the 20-pixel margins
                // apply again here.
                m_lblNeueAnordnung.Location = new System.Drawing.Point(this.m_xRand, this.m_yRand);
                m_gbSpaltenanordnungen.Controls.Add(m_lblNeueAnordnung);

                ///////////////////////////////////////////////////
                // Textbox für neue Anordnung
                ///////////////////////////////////////////////////
                m_tbNeueAnordnung = new System.Windows.Forms.TextBox();
                // Stacked directly under the label, with width 400 - 40 = 360.
                m_tbNeueAnordnung.Location = new System.Drawing.Point(this.m_xRand, m_lblNeueAnordnung.Location.Y + m_lblNeueAnordnung.Height);
                m_tbNeueAnordnung.Width = m_gbSpaltenanordnungen.Width - 2 * this.m_xRand;
                m_tbNeueAnordnung.Text = "";
                m_gbSpaltenanordnungen.Controls.Add(m_tbNeueAnordnung);

                ///////////////////////////////////////////////////
                // Label  vorhandene Anordnungen
                ///////////////////////////////////////////////////
                m_lblAnordnungen = new System.Windows.Forms.Label();
                m_lblAnordnungen.AutoSize = true;
                m_lblAnordnungen.Text = "Vorhandene Anordnungen";
                m_lblAnordnungen.Location = new System.Drawing.Point(this.m_xRand, m_tbNeueAnordnung.Location.Y + m_tbNeueAnordnung.Height + this.m_yAbstand);
                m_gbSpaltenanordnungen.Controls.Add(m_lblAnordnungen);

                ///////////////////////////////////////////////////
                // Listview für die bestehenden Spaltenanordnungen
                ///////////////////////////////////////////////////
                m_lvAnordnungen = new System.Windows.Forms.ListView();
                // Several rows may be selected, but the handlers only use the first selected row
                // or m_AktuellerEintrag, which is taken from it.
                m_lvAnordnungen.MultiSelect = true;
                // HideSelection false keeps the selected row visible while focus is on the name
                // box or a button.
                m_lvAnordnungen.HideSelection = false;
                m_lvAnordnungen.FullRowSelect = true;
                m_lvAnordnungen.Width = m_gbSpaltenanordnungen.Width - 2 * this.m_xRand;
                m_lvAnordnungen.Height = this.m_lvHoehe;
                m_lvAnordnungen.Location = new System.Drawing.Point(this.m_xRand, m_lblAnordnungen.Location.Y + m_lblAnordnungen.Height);
                m_lvAnordnungen.Scrollable = true;
                m_lvAnordnungen.View = System.Windows.Forms.View.Details;
                m_gbSpaltenanordnungen.Controls.Add(m_lvAnordnungen);
                System.Windows.Forms.ColumnHeader chNameAnordnung = new System.Windows.Forms.ColumnHeader();
                chNameAnordnung.Text = "Name";
                chNameAnordnung.Name = "NAME";
                // The single column fills the list minus 5 pixels: 360 - 5 = 355.
                chNameAnordnung.Width = m_lvAnordnungen.Width - (m_xAbstand / 2);
                m_lvAnordnungen.Columns.Add(chNameAnordnung);

                ///////////////////////////////////////////////////
                // Checkbox für Anzeige als Startanordnung
                ///////////////////////////////////////////////////
                m_cbStartAnordnung = new System.Windows.Forms.CheckBox();
                // Stays disabled until an arrangement is selected or a name is being typed.
                m_cbStartAnordnung.Enabled = false;
                m_cbStartAnordnung.AutoSize = true;
                m_cbStartAnordnung.Text = "Als Startanordnung hinterlegen";
                m_cbStartAnordnung.Location = new System.Drawing.Point(this.m_xRand, m_lvAnordnungen.Location.Y + m_lvAnordnungen.Height + this.m_yAbstand);
                m_gbSpaltenanordnungen.Controls.Add(m_cbStartAnordnung);

                ///////////////////////////////////////////////////
                // Button zur Konfiguration 
                ///////////////////////////////////////////////////
                m_btnKonfig = new System.Windows.Forms.Button();
                m_btnKonfig.Text = "Konfiguration einblenden";
                // Half the list width, 180, and right-aligned to the list: x = 20 + 360 - 180 =
                // 200, on the checkbox's row.
                m_btnKonfig.Width = (int)(m_lvAnordnungen.Width / 2);
                m_btnKonfig.Height = this.m_btnHoehe;
                m_btnKonfig.Location = new System.Drawing.Point(m_lvAnordnungen.Location.X + m_lvAnordnungen.Width - m_btnKonfig.Width, m_cbStartAnordnung.Location.Y);
                m_gbSpaltenanordnungen.Controls.Add(m_btnKonfig);

                ///////////////////////////////////////////////////
                // Gruppenbox für Benutzerauswahl 
                ///////////////////////////////////////////////////
                m_gbBenutzer = new System.Windows.Forms.GroupBox();
                m_gbBenutzer.Text = "An Benutzer senden";
                // Placed under the arrangements box: y = 20 + 560 + 10 = 590.
                m_gbBenutzer.Location = new System.Drawing.Point(m_xRand, m_gbSpaltenanordnungen.Location.Y + m_gbSpaltenanordnungen.Height + m_yAbstand);
                m_gbBenutzer.Width = m_gbWeite;
                m_gbBenutzer.Height = m_gbBenutzerHoehe;
                m_FormSpaltenanordnungenVerwalten.Controls.Add(m_gbBenutzer);

                m_btnBenutzer = new System.Windows.Forms.Button();
                // Enabled only when both an arrangement and a user are selected.
                m_btnBenutzer.Enabled = false;
                m_btnBenutzer.Location = new System.Drawing.Point(m_xRand, m_yRand);
                m_btnBenutzer.Width = m_btnWeite;
                m_btnBenutzer.Text = ">";
                m_gbBenutzer.Controls.Add(m_btnBenutzer);

                m_cbBenutzer = new System.Windows.Forms.ComboBox();
                m_cbBenutzer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                // The combo sits right of the 50-pixel button at x = 20 + 50 + 10 = 80 and fills
                // the rest: 400 - 40 - 10 - 50 = 300.
                m_cbBenutzer.Location = new System.Drawing.Point(m_btnBenutzer.Location.X + m_btnBenutzer.Width + m_xAbstand, m_btnBenutzer.Location.Y);
                m_cbBenutzer.Width = m_gbWeite - 2 * m_xRand - m_xAbstand - m_btnWeite;
                m_gbBenutzer.Controls.Add(m_cbBenutzer);

                // Set after the combo exists so the button takes the combo's height and both line
                // up.
                m_btnBenutzer.Height = m_cbBenutzer.Height;

                ///////////////////////////////////////////////////
                // Gruppenbox für Speichern und Laden 
                ///////////////////////////////////////////////////
                m_gbSichern = new System.Windows.Forms.GroupBox();
                m_gbSichern.Text = "Sichern / Importieren";
                // Placed under the user box: y = 590 + 60 + 10 = 660.
                m_gbSichern.Location = new System.Drawing.Point(m_xRand, m_gbBenutzer.Location.Y + m_gbBenutzer.Height + m_yAbstand);
                m_gbSichern.Width = m_gbWeite;
                m_gbSichern.Height = m_gbBenutzerHoehe;
                m_FormSpaltenanordnungenVerwalten.Controls.Add(m_gbSichern);

                m_btnSichern = new System.Windows.Forms.Button();
                m_btnSichern.Text = "Anordnungen sichern";
                m_btnSichern.Location = new System.Drawing.Point(m_xRand, m_yRand);
                // Two equal buttons share the inner width: (400 - 40 - 10) / 2 = 175 each, the
                // second starting at 20 + 175 + 10 = 205.
                m_btnSichern.Width = (m_gbSichern.Width - 2 * m_xRand - m_xAbstand) / 2;
                m_gbSichern.Controls.Add(m_btnSichern);

                m_btnImport = new System.Windows.Forms.Button();
                m_btnImport.Text = "Anordnungen importieren";
                m_btnImport.Location = new System.Drawing.Point(m_btnSichern.Location.X + m_btnSichern.Width + m_xAbstand, m_yRand);
                m_btnImport.Width = (m_gbSichern.Width - 2 * m_xRand - m_xAbstand) / 2;
                m_gbSichern.Controls.Add(m_btnImport);

                ////////////////////////////////////////////////////
                // Buttons rechts auf dem Formular für die Aktionen
                ////////////////////////////////////////////////////

                m_btnNeu = new System.Windows.Forms.Button();
                // Column of action buttons right of the arrangements box at x = 20 + 400 + 10 =
                // 430; each next button sits 25 + 10 pixels lower, so the y values are 25, 60, 95,
                // 130, 165 and 200.
                m_btnNeu.Location = new System.Drawing.Point(m_gbSpaltenanordnungen.Location.X + m_gbSpaltenanordnungen.Width + m_xAbstand, this.m_yRand + (this.m_yAbstand / 2));
                m_btnNeu.Width = m_btnWeiteGross;
                m_btnNeu.Height = this.m_btnHoehe;
                m_btnNeu.Text = "Neu...";
                m_FormSpaltenanordnungenVerwalten.Controls.Add(m_btnNeu);

                m_btnSpeichern = new System.Windows.Forms.Button();
                // Speichern, Zurücksetzen, Kopieren and Löschen start disabled; the selection and
                // edit handlers switch them on.
                m_btnSpeichern.Enabled = false;
                m_btnSpeichern.Location = new System.Drawing.Point(m_btnNeu.Location.X, m_btnNeu.Location.Y + m_btnNeu.Height + m_yAbstand);
                m_btnSpeichern.Width = m_btnNeu.Width;
                m_btnSpeichern.Height = this.m_btnHoehe;
                m_btnSpeichern.Text = "Speichern";
                m_FormSpaltenanordnungenVerwalten.Controls.Add(m_btnSpeichern);

                m_btnZuruecksetzen = new System.Windows.Forms.Button();
                m_btnZuruecksetzen.Enabled = false;
                m_btnZuruecksetzen.Location = new System.Drawing.Point(m_btnSpeichern.Location.X, m_btnSpeichern.Location.Y + m_btnSpeichern.Height + this.m_yAbstand);
                m_btnZuruecksetzen.Width = m_btnNeu.Width;
                m_btnZuruecksetzen.Height = this.m_btnHoehe;
                m_btnZuruecksetzen.Text = "Zurücksetzen";
                m_FormSpaltenanordnungenVerwalten.Controls.Add(m_btnZuruecksetzen);

                m_btnKopieren = new System.Windows.Forms.Button();
                m_btnKopieren.Enabled = false;
                m_btnKopieren.Location = new System.Drawing.Point(m_btnZuruecksetzen.Location.X, m_btnZuruecksetzen.Location.Y + m_btnZuruecksetzen.Height + this.m_yAbstand);
                m_btnKopieren.Width = m_btnNeu.Width;
                m_btnKopieren.Height = this.m_btnHoehe;
                m_btnKopieren.Text = "Kopieren";
                m_FormSpaltenanordnungenVerwalten.Controls.Add(m_btnKopieren);

                m_btnLoeschen = new System.Windows.Forms.Button();
                m_btnLoeschen.Enabled = false;
                m_btnLoeschen.Location = new System.Drawing.Point(m_btnKopieren.Location.X, m_btnKopieren.Location.Y + m_btnKopieren.Height + this.m_yAbstand);
                m_btnLoeschen.Width = m_btnNeu.Width;
                m_btnLoeschen.Height = this.m_btnHoehe;
                m_btnLoeschen.Text = "Löschen";
                m_FormSpaltenanordnungenVerwalten.Controls.Add(m_btnLoeschen);

                m_btnSchliessen = new System.Windows.Forms.Button();
                m_btnSchliessen.Location = new System.Drawing.Point(m_btnLoeschen.Location.X, m_btnLoeschen.Location.Y + m_btnLoeschen.Height + this.m_yAbstand);
                m_btnSchliessen.Width = m_btnNeu.Width;
                m_btnSchliessen.Height = this.m_btnHoehe;
                m_btnSchliessen.Text = "Schliessen";
                m_FormSpaltenanordnungenVerwalten.Controls.Add(m_btnSchliessen);

                // Logo-PictureBox
                m_Logo = new System.Windows.Forms.PictureBox();
                m_Logo.Image = syneVo.Properties.Resources.Cosl_Sys3;
                // Square image as wide as the action buttons, 100 by 100, placed 20 pixels above
                // the bottom of the client area; ClientSize is read here, after the form was shown
                // and sized.
                m_Logo.Location = new System.Drawing.Point(m_btnSpeichern.Location.X, m_FormSpaltenanordnungenVerwalten.ClientSize.Height - m_btnSpeichern.Width - this.m_yRand);
                m_Logo.Name = "pictureBox";
                m_Logo.Size = new System.Drawing.Size(m_btnSpeichern.Width, m_btnSpeichern.Width);
                m_Logo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
                m_Logo.TabIndex = 3;
                m_Logo.TabStop = false;
                m_Logo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
                m_FormSpaltenanordnungenVerwalten.Controls.Add(m_Logo);

                ///////////////////////////////////////////////////
                // Gruppenbox für Spaltenkonfiguration (Start nicht sichtbar)
                ///////////////////////////////////////////////////
                m_gbSpalten = new System.Windows.Forms.GroupBox();
                // Hidden at start; btnKonfig_Click toggles it together with the form width.
                m_gbSpalten.Visible = false;
                m_gbSpalten.Text = "Konfiguration";
                // Starts right of the action buttons: x = 20 + 400 + 2 * 10 + 100 = 540.
                m_gbSpalten.Location = new System.Drawing.Point(m_gbSpaltenanordnungen.Location.X + m_gbSpaltenanordnungen.Width + 2 * m_xAbstand + m_btnWeiteGross, m_gbSpaltenanordnungen.Location.Y);
                m_gbSpalten.Width = m_gbWeiteGross;
                // Spans all three left-hand group boxes: 560 + 10 + 60 + 10 + 60 = 700.
                m_gbSpalten.Height = m_gbSpaltenanordnungen.Height + m_yAbstand + m_gbBenutzer.Height + m_yAbstand + m_gbSichern.Height;
                m_FormSpaltenanordnungenVerwalten.Controls.Add(m_gbSpalten);

                m_lblAusgeblendet = new System.Windows.Forms.Label();
                m_lblAusgeblendet.Text = "Ausgeblendet";
                m_lblAusgeblendet.Location = new System.Drawing.Point(m_xRand, m_yRand);
                m_gbSpalten.Controls.Add(m_lblAusgeblendet);

                m_lvAusgeblendet = new System.Windows.Forms.ListView();
                m_lvAusgeblendet.MultiSelect = true;
                m_lvAusgeblendet.HideSelection = false;
                m_lvAusgeblendet.Scrollable = true;
                m_lvAusgeblendet.FullRowSelect = true;
                m_lvAusgeblendet.View = System.Windows.Forms.View.Details;
                // Room for two lists with a 25-pixel arrow column between them and another to the
                // right: (900 - 40 - 20 - 25 - 10 - 25) / 2 = 390 pixels per list.
                m_lvAusgeblendet.Width = (m_gbSpalten.Width - 2 * m_xRand - 2 * m_xAbstand - m_btnWeite / 2 - m_xAbstand - m_btnWeite / 2) / 2;
                // Fills the box height minus both margins and the label: 700 - 40 - label height.
                m_lvAusgeblendet.Height = m_gbSpalten.Height - 2 * m_yRand - m_lblAusgeblendet.Height;
                m_lvAusgeblendet.Location = new System.Drawing.Point(m_xRand, m_lblAusgeblendet.Location.Y + m_lblAusgeblendet.Height);
                m_gbSpalten.Controls.Add(m_lvAusgeblendet);
                System.Windows.Forms.ColumnHeader chFeldgruppeAusgeblendet = new System.Windows.Forms.ColumnHeader();
                chFeldgruppeAusgeblendet.Text = "Gruppenname";
                chFeldgruppeAusgeblendet.Name = "FELDGRUPPE";
                // Space for the vertical scrollbar is taken off before splitting into one third
                // and two thirds; with a 17-pixel scrollbar the columns get (390 - 5 - 17) / 3 =
                // 122 and 368 * 2 / 3 = 245.
                chFeldgruppeAusgeblendet.Width = (m_lvAusgeblendet.Width - m_xAbstand / 2 - System.Windows.Forms.SystemInformation.VerticalScrollBarWidth) / 3;
                m_lvAusgeblendet.Columns.Add(chFeldgruppeAusgeblendet);
                System.Windows.Forms.ColumnHeader chFeldnameAusgeblendet = new System.Windows.Forms.ColumnHeader();
                chFeldnameAusgeblendet.Text = "Feldname";
                chFeldnameAusgeblendet.Name = "FELDALIAS";
                chFeldnameAusgeblendet.Width = (m_lvAusgeblendet.Width - m_xAbstand / 2 - System.Windows.Forms.SystemInformation.VerticalScrollBarWidth) * 2 / 3;
                m_lvAusgeblendet.Columns.Add(chFeldnameAusgeblendet);

                m_btnAllesEinblenden = new System.Windows.Forms.Button();
                m_btnAllesEinblenden.Text = "Alles einblenden";
                m_btnAllesEinblenden.Width = m_btnWeiteGross;
                m_btnAllesEinblenden.Height = m_btnHoehe;
                // Right-aligned to the list and one button height above it, on the label's row.
                m_btnAllesEinblenden.Location = new System.Drawing.Point(m_lvAusgeblendet.Location.X + m_lvAusgeblendet.Width - m_btnAllesEinblenden.Width, m_lvAusgeblendet.Location.Y - m_btnHoehe);
                m_gbSpalten.Controls.Add(m_btnAllesEinblenden);

                // Button >
                m_btnEinblenden = new System.Windows.Forms.Button();
                m_btnEinblenden.Text = ">";
                m_btnEinblenden.Width = m_btnWeite / 2;
                m_btnEinblenden.Height = m_btnWeite;
                // The > and < buttons are centred on the list's middle: > ends 5 pixels above it,
                // and < starts 50 + 10 pixels further down, 5 pixels below it.
                m_btnEinblenden.Location = new System.Drawing.Point(m_lvAusgeblendet.Location.X + m_lvAusgeblendet.Width + m_xAbstand, m_lvAusgeblendet.Location.Y + m_lvAusgeblendet.Height / 2 - m_btnEinblenden.Height - m_yAbstand / 2);
                m_gbSpalten.Controls.Add(m_btnEinblenden);

                // Button <
                m_btnAusblenden = new System.Windows.Forms.Button();
                m_btnAusblenden.Text = "<";
                m_btnAusblenden.Width = m_btnWeite / 2;
                m_btnAusblenden.Height = m_btnWeite;
                m_btnAusblenden.Location = new System.Drawing.Point(m_btnEinblenden.Location.X, m_btnEinblenden.Location.Y + m_btnEinblenden.Height + m_yAbstand);
                m_gbSpalten.Controls.Add(m_btnAusblenden);

                m_lblEingeblendet = new System.Windows.Forms.Label();
                m_lblEingeblendet.Text = "Eingeblendet";
                // The right list starts after the arrow column: x = 20 + 390 + 10 + 25 + 10 = 455.
                m_lblEingeblendet.Location = new System.Drawing.Point(m_btnAusblenden.Location.X + m_btnAusblenden.Width + m_xAbstand, m_lblAusgeblendet.Location.Y);
                m_gbSpalten.Controls.Add(m_lblEingeblendet);

                m_lvEingeblendet = new System.Windows.Forms.ListView();
                m_lvEingeblendet.MultiSelect = true;
                m_lvEingeblendet.HideSelection = false;
                m_lvEingeblendet.Scrollable = true;
                m_lvEingeblendet.FullRowSelect = true;
                m_lvEingeblendet.View = System.Windows.Forms.View.Details;
                m_lvEingeblendet.Width = m_lvAusgeblendet.Width;
                m_lvEingeblendet.Height = m_lvAusgeblendet.Height;
                m_lvEingeblendet.Location = new System.Drawing.Point(m_lblEingeblendet.Location.X, m_lblEingeblendet.Location.Y + m_lblEingeblendet.Height);
                m_gbSpalten.Controls.Add(m_lvEingeblendet);
                System.Windows.Forms.ColumnHeader chFeldnameEingeblendet = new System.Windows.Forms.ColumnHeader();
                chFeldnameEingeblendet.Text = "Feldname";
                chFeldnameEingeblendet.Name = "FELDALIAS";
                // The alias gets five sixths and the index one sixth of the usable width, 368 * 5
                // / 6 = 306 and 368 / 6 = 61 with a 17-pixel scrollbar.
                chFeldnameEingeblendet.Width = (m_lvEingeblendet.Width - m_xAbstand / 2 - System.Windows.Forms.SystemInformation.VerticalScrollBarWidth) * 5 / 6;
                m_lvEingeblendet.Columns.Add(chFeldnameEingeblendet);
                System.Windows.Forms.ColumnHeader chDisplayIndexEingeblendet = new System.Windows.Forms.ColumnHeader();
                chDisplayIndexEingeblendet.Text = "Index";
                chDisplayIndexEingeblendet.Name = "DISPLAYINDEX";
                chDisplayIndexEingeblendet.Width = (m_lvEingeblendet.Width - m_xAbstand / 2 - System.Windows.Forms.SystemInformation.VerticalScrollBarWidth) / 6;
                m_lvEingeblendet.Columns.Add(chDisplayIndexEingeblendet);

                m_btnAllesAusblenden = new System.Windows.Forms.Button();
                m_btnAllesAusblenden.Text = "Alles ausblenden";
                m_btnAllesAusblenden.Width = m_btnWeiteGross;
                m_btnAllesAusblenden.Height = m_btnHoehe;
                m_btnAllesAusblenden.Location = new System.Drawing.Point(m_lvEingeblendet.Location.X + m_lvEingeblendet.Width - m_btnAllesAusblenden.Width, m_lvEingeblendet.Location.Y - m_btnHoehe);
                m_gbSpalten.Controls.Add(m_btnAllesAusblenden);

                m_btnNachOben = new System.Windows.Forms.Button();
                m_btnNachOben.Text = "";
                m_btnNachOben.Image = syneVo.Properties.Resources.ico00006;
                m_btnNachOben.Width = m_btnWeite / 2;
                m_btnNachOben.Height = m_btnWeite;
                // Up and down buttons right of the visible list, stacked around its middle like >
                // and <; they use m_btnEinblenden's height, which is the same 50 pixels.
                m_btnNachOben.Location = new System.Drawing.Point(m_lvEingeblendet.Location.X + m_lvEingeblendet.Width + m_xAbstand, m_lvEingeblendet.Location.Y + m_lvEingeblendet.Height / 2 - m_btnEinblenden.Height - m_yAbstand / 2);
                m_gbSpalten.Controls.Add(m_btnNachOben);

                m_btnNachUnten = new System.Windows.Forms.Button();
                m_btnNachUnten.Text = "";
                m_btnNachUnten.Image = syneVo.Properties.Resources.Pfeil_runter;
                m_btnNachUnten.Width = m_btnWeite / 2;
                m_btnNachUnten.Height = m_btnWeite;
                m_btnNachUnten.Location = new System.Drawing.Point(m_btnNachOben.Location.X, m_btnNachOben.Location.Y + m_btnNachOben.Height + m_yAbstand);
                m_gbSpalten.Controls.Add(m_btnNachUnten);

                // The form starts collapsed to 1480 - 900 - 10 = 570 pixels because the
                // configuration box is hidden; KonfigAusblenden applies the same size later.
                m_FormSpaltenanordnungenVerwalten.Size = new System.Drawing.Size(m_FormWeite - m_gbSpalten.Width - m_xAbstand, m_FormHoehe);
                m_FormSpaltenanordnungenVerwalten.MaximumSize = new System.Drawing.Size(m_FormWeite - m_gbSpalten.Width - m_xAbstand, m_FormHoehe);
                m_FormSpaltenanordnungenVerwalten.MinimumSize = new System.Drawing.Size(m_FormWeite - m_gbSpalten.Width - m_xAbstand, m_FormHoehe);

                // Formularposition und -größe aus der Parameterdatenbank holen
                syneVo.DiensteAllgemein.FormPositionLesen(m_FormSpaltenanordnungenVerwalten, m_FormHaupt.m_DBParaKunde);

                ////////////////////////////////////
                // Inhalte ermitteln und einblenden
                ////////////////////////////////////
                // vorhandene Anordnungen ermitteln und einblenden
                LadeAnordnungen();

                // vorhandene Benutzer ermitteln und einblenden
                LadeBenutzer();

                ////////////////////////////////////
                // Bedienelemente im Vorgabezustand setzen
                ////////////////////////////////////
                m_btnNeu.Enabled = true;
                // Nothing is selected yet, so only Neu is usable; the block below enables more
                // when FormHaupt has a current arrangement.
                m_btnSpeichern.Enabled = false;
                m_btnZuruecksetzen.Enabled = false;
                m_btnKopieren.Enabled = false;
                m_btnLoeschen.Enabled = false;
                m_btnKonfig.Enabled = false;

                // Aktuell selektierte Anordnung gleich markieren und deren Spaltenkonfiguration laden
                if (m_FormHaupt.m_AktuelleSpaltenanordnung != null)
                {
                    // This runs before the handlers are attached at the end of the method, so
                    // selecting the row and setting the text raise no handler code; the block
                    // therefore sets the controls itself, as EintragSetzen would.
                    foreach (System.Windows.Forms.ListViewItem item in m_lvAnordnungen.Items)
                    {
                        if (item.Text.Trim() == m_FormHaupt.m_AktuelleSpaltenanordnung.m_Name.Trim())
                        {
                            item.Selected = true;
                            // The list was just loaded and this is the only row selected, so
                            // SelectedItems[0] is this item.
                            m_AktuellerEintrag = m_lvAnordnungen.SelectedItems[0].Text.Trim();
                            m_tbNeueAnordnung.Text = m_AktuellerEintrag;
                            m_tbNeueAnordnung.Enabled = true;
                            m_btnKopieren.Enabled = true;
                            m_btnLoeschen.Enabled = true;
                            m_btnKonfig.Enabled = true;
                            m_cbStartAnordnung.Enabled = true;
                            // Has to follow the assignment of m_AktuellerEintrag, which
                            // HoleAusgewaehlteAnordnung matches against; the row came from
                            // m_FormHaupt.m_Spaltenanordnungen, so a match exists.
                            m_AktuelleAnordnung = HoleAusgewaehlteAnordnung();
                            LadeSpaltenKonfig();
                            // The checkbox mirrors the stored start flag of the preselected
                            // arrangement.
                            if (m_AktuelleAnordnung.m_fgIstStartAnordnung)
                            {
                                m_cbStartAnordnung.Checked = true;
                            }
                            else
                            {
                                m_cbStartAnordnung.Checked = false;
                            }
                            break;
                        }
                    }
                }
                else
                {
                    // Without a current arrangement the name box stays disabled until Neu enables
                    // it.
                    m_tbNeueAnordnung.Enabled = false;
                }

                #region EventHandler

                // Events sobald die Form geladen worden ist
                m_FormSpaltenanordnungenVerwalten.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormSpaltenanordnungenVerwalten_Close);

                // Event wenn der Name der entsprechenden Spaltenanordnung verändert wurde
                m_tbNeueAnordnung.TextChanged += new System.EventHandler(this.tbNeueAnordnung_TextChanged);

                // Event wenn eine andere Spaltenanordnung ausgewählt wurde
                m_lvAnordnungen.SelectedIndexChanged += new System.EventHandler(this.lvAnordnungen_SelectedIndexChanged);

                // Doppelklick auf Eintrag
                m_lvAnordnungen.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lvAnordnungen_MouseDoubleClick);

                // Konfigurationsbutton anklicken
                m_btnKonfig.Click += new System.EventHandler(this.btnKonfig_Click);

                // Checkboxanzeige ändern
                m_cbStartAnordnung.CheckedChanged += new System.EventHandler(this.cbStartAnordnung_CheckedChanged);

                // Benutzerauswahl 
                m_cbBenutzer.SelectedIndexChanged += new System.EventHandler(this.cbBenutzer_SelectedIndexChanged);

                // Bentutzerbutton anklicken
                m_btnBenutzer.Click += new System.EventHandler(this.btnBenutzer_Click);

                // Sichern Button anklicken
                m_btnSichern.Click += new System.EventHandler(this.btnSichern_Click);

                // Importiere Button anklicken
                m_btnImport.Click += new System.EventHandler(this.btnImport_Click);

                // Neu Button anklicken
                m_btnNeu.Click += new System.EventHandler(this.btnNeu_Click);

                // Speichern Button anklicken
                m_btnSpeichern.Click += new System.EventHandler(this.btnSpeichern_Click);

                // Zurücksetzen Button anklicken
                m_btnZuruecksetzen.Click += new System.EventHandler(this.btnZuruecksetzen_Click);

                // Kopieren Button anklicken
                m_btnKopieren.Click += new System.EventHandler(this.btnKopieren_Click);

                // Löschen Button anklicken
                m_btnLoeschen.Click += new System.EventHandler(this.btnLoeschen_Click);

                // Schliessen Button anklicken
                m_btnSchliessen.Click += new System.EventHandler(this.btnSchliessen_Click);

                // Doppelklick auf ausgeblendete Spalte
                m_lvAusgeblendet.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lvAusgeblendet_MouseDoubleClick);

                // Doppelklick auf eingeblendete Spalte
                m_lvEingeblendet.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lvEingeblendet_MouseDoubleClick);

                // Button einblenden geklickt
                m_btnEinblenden.Click += new System.EventHandler(this.btnEinblenden_Click);

                // Button ausblenden geklickt
                m_btnAusblenden.Click += new System.EventHandler(this.btnAusblenden_Click);

                // Button allesEinblenden geklickt
                m_btnAllesEinblenden.Click += new System.EventHandler(this.btnAllesEinblenden_Click);

                // Button allesAusblenden geklickt
                m_btnAllesAusblenden.Click += new System.EventHandler(this.btnAllesAusblenden_Click);

                // Button nachOben geklickt
                m_btnNachOben.Click += new System.EventHandler(this.btnNachOben_Click);

                // Button nachUnten geklickt
                m_btnNachUnten.Click += new System.EventHandler(this.btnNachUnten_Click);

                #endregion
            }
            catch (System.Exception ex)
            {
                // The exception text goes only to the log file; SpaltenanordnungenVerwalten shows
                // the user a generic message.
                if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.hoch, string.Format("Beim Erzeugen der Form ist ein Fehler aufgetreten! Ausnahme:\r\n\r\n{0}\r\n", ex.ToString())); }
                return false;
            }
            return true;
        }

        #endregion

        #region EventHandler

        ///////////////////////////////////////////////////
        // Eventhandler von der Form
        ///////////////////////////////////////////////////

        // Text in der Textbox für die Eingabe einer neuen Anordnung ändert sich
        private void tbNeueAnordnung_TextChanged(object sender, System.EventArgs e)
        {
            // Every change, even one that empties the box, enters the unsaved state, which enables
            // Speichern; the checks below take Speichern back for names that cannot be saved.
            UngespeicherteAenderungenIndikatorSetzen();
            m_cbStartAnordnung.Enabled = true;

            //Namenstextbox ist leer
            if (string.IsNullOrWhiteSpace(m_tbNeueAnordnung.Text))
            {
                // An empty or blank name cannot be saved, and Löschen, Konfig and the checkbox go
                // off as well.
                m_btnSpeichern.Enabled = false;
                m_btnLoeschen.Enabled = false;
                m_btnKonfig.Enabled = false;
                m_cbStartAnordnung.Enabled = false;
                return;
            }

            // Name der Standardsicht wurde eingegeben 
            if (m_tbNeueAnordnung.Text.Trim() == m_FormHaupt.m_EintragStandardsicht)
            {
                // The standard view's name, compared after trimming, is reserved and cannot be
                // saved.
                m_btnSpeichern.Enabled = false;
                m_btnLoeschen.Enabled = false;
                m_btnKonfig.Enabled = false;
                m_cbStartAnordnung.Enabled = false;
                return;
            }

            // Name ist schon vorhanden
            if (PruefeNameVorhanden())
            {
                // PruefeNameVorhanden compares with every row, the selected one included, so
                // typing the selected arrangement's own name again, e.g. going from Lager2 back to
                // Lager, disables Speichern once more.
                m_btnSpeichern.Enabled = false;
                m_btnLoeschen.Enabled = false;
                m_btnKonfig.Enabled = false;
                m_cbStartAnordnung.Enabled = false;
                return;
            }
        }

        // anderen Eintrag in der Liste der bisherigen Spaltenanordnungen anklicken
        private void lvAnordnungen_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // EintragSetzen writes the name box and the checkbox; with their handlers detached
            // these writes do not count as an edit.
            m_cbStartAnordnung.CheckedChanged -= new System.EventHandler(this.cbStartAnordnung_CheckedChanged);
            m_tbNeueAnordnung.TextChanged -= new System.EventHandler(this.tbNeueAnordnung_TextChanged);
            // Deselecting raises this event too; with nothing selected the fields are cleared.
            if (PruefeAnordnungAusgewaehlt())
            {
                // With several rows selected only the first one is loaded.
                EintragSetzen(m_lvAnordnungen.SelectedItems[0].Text.Trim(), true);
            }
            else
            {
                EintragSetzen("", true);
            }

                // The Send button depends on both an arrangement and a user being selected.
                if (PruefeAnordnungAusgewaehlt() && PruefeBenutzerAusgewaehlt())
                {
                    m_btnBenutzer.Enabled = true;
                }
                else
                {
                    m_btnBenutzer.Enabled = false;
                }


            // Removing and adding new delegates for the same instance method detaches and
            // reattaches the same handler.
            m_tbNeueAnordnung.TextChanged += new System.EventHandler(this.tbNeueAnordnung_TextChanged);
            m_cbStartAnordnung.CheckedChanged += new System.EventHandler(this.cbStartAnordnung_CheckedChanged);
        }

        // Eintrag in der Benutzerauswahl angeklickt
        private void cbBenutzer_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The empty first combo item counts as no user chosen.
            if (PruefeAnordnungAusgewaehlt() && PruefeBenutzerAusgewaehlt())
            {
                m_btnBenutzer.Enabled = true;
            }
            else
            {
                m_btnBenutzer.Enabled = false;
            }
        }

        // Checkbox angeklickt
        private void cbStartAnordnung_CheckedChanged(object sender, System.EventArgs e)
        {
            // Toggling the start flag counts as an edit that must be saved or reset.
            UngespeicherteAenderungenIndikatorSetzen();
        }

        // Konfigurieren-Button angeklickt
        private void btnKonfig_Click(object sender, System.EventArgs e)
        {
            // m_gbSpalten.Visible serves as the toggle state, so no separate flag is kept.
            if (m_gbSpalten.Visible)
            {
                KonfigAusblenden();
            }
            else
            {
                KonfigEinblenden();
            }
        }

        // Button angeklickt um Anordnung einem Benutzer zuzuweisen
        private void btnBenutzer_Click(object sender, System.EventArgs e)
        {
            // Nichts zu tun wenn kein Eintrag ausgewählt wurde
            if (m_lvAnordnungen.SelectedItems == null) { return; }

            // Nichts zu tun wenn kein Benutzer ausgewählt wurde
            if (string.IsNullOrWhiteSpace(m_cbBenutzer.Text)) { return; }

            // ID der ausgewählten Anordnung
            syneVo.Spaltenanordnung Anordnung = null;
            // The using block disposes the wait object on every return inside it; the arrangement
            // is found by m_AktuellerEintrag and the user by the combo's display text.
            using (new SYVELIO.WarteMausZeiger(m_FormHaupt))
            {
                if (m_lvAnordnungen.SelectedItems.Count > 0)
                {
                    foreach (syneVo.Spaltenanordnung sa in m_FormHaupt.m_Spaltenanordnungen)
                    {
                        if (sa.m_Name.Trim() == m_AktuellerEintrag)
                        {
                            Anordnung = sa;
                            break;
                        }
                    }
                }

                // Without a matching arrangement or user nothing happens and no message appears.
                if (Anordnung != null)
                {
                    // Benutzeranmeldenamen holen
                    foreach (Benutzer b in m_Benutzer)
                    {
                        // The combo holds display texts, so the user is found through
                        // m_AngezeigterName; with equal display texts the first user wins, since
                        // every branch below returns.
                        if (b.m_AngezeigterName == m_cbBenutzer.Text)
                        {

                            System.Collections.Generic.List<string> ExAnordnugen = new System.Collections.Generic.List<string>();
                            // Reads the names the target user already has for FormHaupt's current
                            // table.
                            HoleBenutzerAnordnugnen(b.m_AnmeldeName, ref ExAnordnugen);
                            bool Vorhanden = false;
                            foreach (string an in ExAnordnugen)
                            {
                                if (an == Anordnung.m_Name)
                                {
                                    Vorhanden = true;
                                    break;
                                }
                            }
                            // The name is new for that user, so the arrangement is inserted under
                            // the user's login name.
                            if (!Vorhanden)
                            {
                                if (!m_FormHaupt.SpaltenanordnungSpeichern(Anordnung, b.m_AnmeldeName))
                                {
                                    SYVELIO.MeldungsFenster.Zeigen("Spaltenanordnung konnte nicht eingefügt werden!");
                                    return;
                                }
                                else
                                {
                                    SYVELIO.MeldungsFenster.Zeigen("Spaltenanordnung erfolgreich eingefügt.");
                                    return;
                                }
                            }
                            else
                            {
                                // The name is already taken by that user: it is deleted and
                                // inserted again, so the sent version replaces the user's one; if
                                // the delete fails, nothing is inserted.
                                if (!m_FormHaupt.SpaltenanordnungLoeschen(Anordnung.m_Name, b.m_AnmeldeName))
                                {
                                    SYVELIO.MeldungsFenster.Zeigen("Spaltenanordnung konnte nicht gelöscht werden!");
                                    return;
                                }
                                if (!m_FormHaupt.SpaltenanordnungSpeichern(Anordnung, b.m_AnmeldeName))
                                {
                                    SYVELIO.MeldungsFenster.Zeigen("Spaltenanordnung konnte nicht eingefügt werden!");
                                    return;
                                }
                                else
                                {
                                    SYVELIO.MeldungsFenster.Zeigen("Spaltenanordnung erfolgreich eingefügt.");
                                    return;
                                }
                            }
                        }
                    }
                }
            }
        }

        // Sichern-Button angeklickt
        private void btnSichern_Click(object sender, System.EventArgs e)
        {
            // Copies the whole customer settings database file; the copy gets a timestamp between
            // name and extension, so Kunde.mdb becomes Kunde_Sicherung_YYYY-MM-DD_hh-mm-ss.mdb in
            // the chosen folder.
            System.IO.FileInfo fi = new System.IO.FileInfo(this.m_MDBParaKundePfad);
            string SourcePfad = fi.FullName;
            string TargetPfad = "";
            string DateiName = System.IO.Path.GetFileNameWithoutExtension(fi.Name) + string.Format("_Sicherung_{0}-{1:00}-{2:00}_{3:00}-{4:00}-{5:00}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second) + fi.Extension;

            System.Windows.Forms.FolderBrowserDialog fd = new System.Windows.Forms.FolderBrowserDialog();
            fd.Description = "Wählen Sie einen Speicherordner";
            // Cancelling the folder dialog ends the handler without doing anything.
            if (fd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (!string.IsNullOrWhiteSpace(fd.SelectedPath))
                {
                    TargetPfad = System.IO.Path.Combine(fd.SelectedPath, DateiName);

                    try
                    {
                        // File.Copy without the overwrite flag throws when the target exists; that
                        // and every other exception here end in the failure message.
                        System.IO.File.Copy(SourcePfad, TargetPfad);
                    }
                    catch (Exception)
                    {
                        SYVELIO.MeldungsFenster.Zeigen("Datei konnte nicht gesichert werden!");
                        return;
                    }
                    SYVELIO.MeldungsFenster.Zeigen("Kundeneinstellungen gesichert!");
                }
            }
        }

        // Import-Button angeklickt
        private void btnImport_Click(object sender, System.EventArgs e)
        {
            // Steps run in order: connect to the chosen file, read its arrangements for the
            // current Windows user, read the pairs already present in the current customer
            // database, build inserts for the missing ones and run them in one transaction; each
            // failing step shows a message and stops.
            System.Windows.Forms.OpenFileDialog fd = new System.Windows.Forms.OpenFileDialog();
            fd.InitialDirectory = syneVo.Program.ProgPfad;
            fd.CheckFileExists = true;
            fd.Multiselect = false;
            fd.Title = "Wählen Sie die mdb mit den gespeicherten Kundeneinstellungen";
            fd.Filter = "(*.mdb)|*.mdb";

            // Datei wurde ausgesucht und ist vorhanden
            if (fd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Verbindung mit der Import db herstellen
                string VerbindungsStringImport = string.Format("{0};Data Source={1};Persist Security Info=False", m_FormHaupt.m_JetProvider, fd.FileName);
                // Verbinden
                m_DBParaKundeSicherung = new SYVELIO.DB();
                // The connection string combines FormHaupt's Jet provider string with the chosen
                // file as Data Source.
                if (!m_DBParaKundeSicherung.Verbinden(VerbindungsStringImport))
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Datei '{0}' konnte nicht geöffnet werden!", fd.FileName));
                    return;
                }

                // Einträge für den aktuell angemeldeten Benutzer einlesen
                System.Collections.Generic.List<syneVo.Spaltenanordnung> AlleSicherungen = new System.Collections.Generic.List<syneVo.Spaltenanordnung>();
                // Only rows whose Anmeldename equals Environment.UserName are read from the import
                // file.
                if (!SicherungenEinlesen(ref AlleSicherungen))
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Sicherungen konnten nicht eingelesen werden!"));
                    return;
                }

                // Sind generell Sicherungen vorhanden?
                if (AlleSicherungen.Count < 1)
                {
                    // Reached when the file holds no rows for the current user.
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Keine Sicherungen für Benutzer '{0}' vorhanden!", System.Environment.UserName));
                    return;
                }

                // vorhandene Anordnungen einlesen
                System.Collections.Generic.List<syneVo.Spaltenanordnung> AlleSpaltenanordnungen = new System.Collections.Generic.List<syneVo.Spaltenanordnung>();
                // Fills the list with the (TabellenId, name) pairs the current user already has in
                // the current customer database.
                if (!HoleAnordnungsnamen(ref AlleSpaltenanordnungen))
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Aktuelle Anordnungen konnten nicht eingelesen werden!"));
                    return;
                }

                // Insert SQLs erstellen                
                if (!SicherungenSQLsErstellen(ref AlleSicherungen, ref AlleSpaltenanordnungen))
                {
                    // An arrangement whose TabellenId and name both match an existing one is
                    // skipped entirely; fields are never merged into it.
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Erstellen der SQLs!"));
                    return;
                }

                // SQLs ausführen und umfüllen
                if (!KundenParaSQLsAusfuehren())
                {
                    SYVELIO.MeldungsFenster.Zeigen(string.Format("Fehler beim Ausführen der SQLs!"));
                    return;
                }

                // Verbindung mit Importdb trennen
                m_DBParaKundeSicherung.Schliessen();

                // Meldung  
                SYVELIO.MeldungsFenster.Zeigen(string.Format("Spaltenanordnungen importiert."));

            }
        }

        // Neu-Button angeklickt
        private void btnNeu_Click(object sender, System.EventArgs e)
        {
            // If a row was selected, clearing the selection raises
            // lvAnordnungen_SelectedIndexChanged, which empties the fields and disables the name
            // box; the lines below enable it again for typing.
            m_lvAnordnungen.SelectedItems.Clear();

            // Enters the unsaved state first so the list and the other buttons are locked;
            // Speichern is then turned off until a usable name is typed.
            UngespeicherteAenderungenIndikatorSetzen();
            m_btnSpeichern.Enabled = false;
            m_tbNeueAnordnung.Enabled = true;
            m_tbNeueAnordnung.Text = "";
            m_cbStartAnordnung.Enabled = true;
            m_cbStartAnordnung.Checked = false;
            // A new arrangement starts with empty column lists in both views.
            m_lvAusgeblendet.Items.Clear();
            m_lvEingeblendet.Items.Clear();
        }

        // Speichern-Button angeklickt
        private void btnSpeichern_Click(object sender, System.EventArgs e)
        {
            // Two paths: with a row selected, that arrangement is updated in place and possibly
            // renamed; without one, a new arrangement is inserted if its name is unused.
            // Afterwards the dialog leaves the unsaved state in either case.
            bool fgAnordnungSelektiert = false;
            bool fgNameVorhanden = false;

            if (!string.IsNullOrWhiteSpace(m_tbNeueAnordnung.Text))
            {
                // Liste der vorhandenen Spaltenanordnungen ist belegt.
                if (m_lvAnordnungen.SelectedItems != null && m_lvAnordnungen.SelectedItems.Count > 0)
                {
                    fgAnordnungSelektiert = true;
                }

                // Bestehende Anordnung wird geändert und gespeichert
                if (fgAnordnungSelektiert)
                {
                    // With the checkbox set, every arrangement loses its start flag as the loop
                    // passes it and the loop does not stop at the match, so only matching ones end
                    // with the flag; unset, the others keep their flags and the loop stops at the
                    // match.
                    foreach (syneVo.Spaltenanordnung sa in m_FormHaupt.m_Spaltenanordnungen)
                    {
                        // Wenn Häkchen setzen, dann in erster Runde alle Häkchen entfernen
                        if (m_cbStartAnordnung.Checked)
                        {
                            sa.m_fgIstStartAnordnung = false;
                        }
                        if (sa.m_Name.Trim() == m_AktuellerEintrag)
                        {
                            // Stellung der Checkboxes abfragen
                            if (m_cbStartAnordnung.Checked)
                            {
                                sa.m_fgIstStartAnordnung = true;
                            }
                            else
                            {
                                sa.m_fgIstStartAnordnung = false;
                            }

                            // Neue Feldkonfigurationen in die bestehende Spaltenanordnung reinschreiben
                            sa.m_Felder.Clear();
                            // Visible fields go first in display order, then hidden ones;
                            // LadeSpaltenKonfig later splits them again by m_Visible, which the
                            // show and hide methods keep in step with the list a field sits in.
                            sa.m_Felder.AddRange(m_AktuellEingeblendeteSpalten.Select(f => m_FormHaupt.FeldkonfigKopie(f)));
                            sa.m_Felder.AddRange(m_AktuellAusgeblendeteSpalten.Select(f => m_FormHaupt.FeldkonfigKopie(f)));

                            // Anordnung speichern
                            m_FormHaupt.SpaltenanordnungAktualisieren(sa, m_tbNeueAnordnung.Text.Trim(), true, false);

                            // Name im Eintraglistview aktualisieren
                            m_lvAnordnungen.SelectedItems[0].Text = m_tbNeueAnordnung.Text.Trim();
                            // m_AktuellerEintrag follows the new name so later lookups find the
                            // renamed arrangement.
                            m_AktuellerEintrag = m_lvAnordnungen.SelectedItems[0].Text.Trim();
                            if (m_cbStartAnordnung.Checked == false) // die Altmarkierung ist nach erneutem Durchlaufen der Schleife wieder aktiv
                            {
                                break;
                            }
                        }
                    }
                }

                // Neue Anordnung wird hinzugefügt
                else
                {
                    // Name der neuen Anordnung muss eindeutig sein 
                    foreach (syneVo.Spaltenanordnung sa in m_FormHaupt.m_Spaltenanordnungen)
                    {
                        // Uniqueness is checked against FormHaupt's list with both sides trimmed
                        // and compared case-sensitively.
                        if (sa.m_Name.Trim() == m_tbNeueAnordnung.Text.Trim())
                        {
                            fgNameVorhanden = true;
                            break;
                        }
                    }
                    if (fgNameVorhanden)
                    {
                        SYVELIO.MeldungsFenster.Zeigen("Spaltenkonfiguration mit gleichem Namen schon vorhanden!");
                    }
                    else
                    {
                        // Passes no source arrangement (null), unlike btnKopieren_Click, which
                        // passes the arrangement it copies.
                        m_FormHaupt.SpaltenanordnungEinfuegen(null, m_tbNeueAnordnung.Text.Trim(), m_cbStartAnordnung.Checked);

                        // Liste der bisherigen Spaltenanordnungen neu einladen,dabei die Selektion löschen
                        LadeAnordnungen();
                        
                        // With the list reloaded nothing is selected, so the fields are cleared.
                        EintragSetzen("", false);
                    }
                }

                // Runs for every non-empty name, so a rejected duplicate name also leaves the
                // unsaved state.
                UngespeicherteAenderungenIndikatorZuruecksetzen();

            }

        }

        // Zurücksetzen-Button angeklickt
        private void btnZuruecksetzen_Click(object sender, System.EventArgs e)
        {
            // Discards dialog edits by reloading the selected arrangement from FormHaupt's list
            // through EintragSetzen; the handlers are detached so the reload is not taken as a new
            // edit, and the unsaved state is lifted first, which unlocks the list again.
            m_cbStartAnordnung.CheckedChanged -= new System.EventHandler(this.cbStartAnordnung_CheckedChanged);
            m_tbNeueAnordnung.TextChanged -= new System.EventHandler(this.tbNeueAnordnung_TextChanged);

            UngespeicherteAenderungenIndikatorZuruecksetzen();
            // Aktuell selektierte Anordnung gleich markieren und deren Spaltenkonfiguration laden

            if (PruefeAnordnungAusgewaehlt())
            {
                EintragSetzen(m_lvAnordnungen.SelectedItems[0].Text.Trim(), true);
            }
            else
            {
                EintragSetzen("", true);
            }
                if (PruefeAnordnungAusgewaehlt() && PruefeBenutzerAusgewaehlt())
                {
                    m_btnBenutzer.Enabled = true;
                }
                else
                {
                    m_btnBenutzer.Enabled = false;
                }


            m_tbNeueAnordnung.TextChanged += new System.EventHandler(this.tbNeueAnordnung_TextChanged);
            m_cbStartAnordnung.CheckedChanged += new System.EventHandler(this.cbStartAnordnung_CheckedChanged);
        }

        // Kopieren-Button angeklickt
        private void btnKopieren_Click(object sender, System.EventArgs e)
        {
            // Copy name: tries "Kopie von X", then "Kopie von X (1)", "(2)" and so on until no
            // arrangement has that exact name; with "Kopie von X" and "Kopie von X (1)" taken the
            // copy becomes "Kopie von X (2)".
            string AltName = m_AktuellerEintrag;
            foreach (syneVo.Spaltenanordnung sa in m_FormHaupt.m_Spaltenanordnungen)
            {
                if (sa.m_Name.Trim() == AltName)
                {
                    // Validen Namen für die neue Kopie ableiten
                    string NeuName = "";
                    int Index = 0;
                    bool fgGefunden;
                    do
                    {
                        if (Index == 0)
                        {
                            NeuName = "Kopie von " + AltName;
                        }
                        else
                        {
                            NeuName = "Kopie von " + AltName + " (" + Index.ToString() + ")";
                        }
                        fgGefunden = false;
                        // Each hit raises Index and restarts the check against the whole list, so
                        // the scan repeats once per taken name.
                        foreach (syneVo.Spaltenanordnung x in m_FormHaupt.m_Spaltenanordnungen)
                        {
                            if (NeuName == x.m_Name)
                            {
                                fgGefunden = true;
                                Index = Index + 1;
                                break;
                            }
                        }
                    } while (fgGefunden);

                    // Neuen Eintrag einfügen
                    m_FormHaupt.SpaltenanordnungEinfuegen(sa, NeuName, false);
                    // Liste der bisherigen Spaltenanordnungen neu einladen,dabei die Selektion löschen
                    LadeAnordnungen();
                    // The copy is never the start arrangement; after reloading the list nothing is
                    // selected.
                    EintragSetzen("", false);
                    break;
                }
            }

            UngespeicherteAenderungenIndikatorZuruecksetzen();
        }

        // Löschen-Button angeklickt
        private void btnLoeschen_Click(object sender, System.EventArgs e)
        {
            // Deletes the arrangement named m_AktuellerEintrag through FormHaupt, rebuilds the
            // list and clears the selection; the loop stops right after the call, so FormHaupt's
            // collection is not enumerated further once the delete has run.
            if (m_lvAnordnungen.SelectedItems != null && m_lvAnordnungen.SelectedItems.Count > 0)
            {
                foreach (syneVo.Spaltenanordnung sa in m_FormHaupt.m_Spaltenanordnungen)
                {
                    if (sa.m_Name.Trim() == m_AktuellerEintrag)
                    {
                        // Anordnung löschen
                        m_FormHaupt.SpaltenanordnungLoeschen(sa);

                        // Liste der bisherigen Spaltenanordnungen neu einladen,dabei die Selektion löschen
                        LadeAnordnungen();
                        EintragSetzen("", false);
                        break;
                    }
                }
                UngespeicherteAenderungenIndikatorZuruecksetzen();
            }
        }

        // Schliessen-Button angeklickt
        private void btnSchliessen_Click(object sender, System.EventArgs e)
        {
            // Close raises FormClosing, so Beenden runs for this button just as for the window's
            // close box.
            m_FormSpaltenanordnungenVerwalten.Close();
        }

        // Button > angeklickt
        private void btnEinblenden_Click(object sender, System.EventArgs e)
        {
            SpaltenEinblenden();
        }

        // Button < angeklickt
        private void btnAusblenden_Click(object sender, System.EventArgs e)
        {
            SpaltenAusblenden();
        }

        // Button allesEinblenden angeklickt
        private void btnAllesEinblenden_Click(object sender, System.EventArgs e)
        {
            // alles einblenden heißt in diesem Fall, dass alle Spalten selektiert werden
            foreach (System.Windows.Forms.ListViewItem row in m_lvAusgeblendet.Items)
            {
                // Group header rows are selected too; SpaltenEinblenden ignores them because their
                // second column is empty. If rows are selected in the right list, all columns are
                // inserted after the last of them instead of at the end.
                row.Selected = true;
            }
            SpaltenEinblenden();
        }

        // Button allesAusblenden angeklickt
        private void btnAllesAusblenden_Click(object sender, System.EventArgs e)
        {
            // alles ausblenden heißt in diesem Fall, dass alle Spalten selektiert werden
            foreach (System.Windows.Forms.ListViewItem row in m_lvEingeblendet.Items)
            {
                // Afterwards no column is visible, so SpaltenAusblenden turns Speichern off.
                row.Selected = true;
            }
            SpaltenAusblenden();
        }
        // Button nachOben angeklickt
        private void btnNachOben_Click(object sender, System.EventArgs e)
        {
            SpalteNachOben();
        }

        // Button nachUnten angeklickt
        private void btnNachUnten_Click(object sender, System.EventArgs e)
        {
            SpalteNachUnten();
        }

        // Doppelklick auf Eintrag in der Anordnungsliste
        private void lvAnordnungen_MouseDoubleClick(object sender, System.EventArgs e)
        {
            // Nichts selektiert oder keine Einträge
            if (m_lvAnordnungen.SelectedItems == null) { return; }
            // m_AktuellerEintrag already names the clicked row, set when it was selected; while
            // edits are unsaved the list is disabled and cannot be double-clicked.
            if (m_lvAnordnungen.SelectedItems.Count < 1) { return; }

            // Selektierte Spaltenkonfiguration ermitteln und der Form als Hauptkonfiguration übermitteln
            foreach (syneVo.Spaltenanordnung sa in m_FormHaupt.m_Spaltenanordnungen)
            {
                // Passes FormHaupt's own arrangement object, not the dialog's working field lists.
                if (sa.m_Name.Trim() == m_AktuellerEintrag)
                {
                    // als aktuelle Spaltenanordnung in der Anwendung setzen
                    m_FormHaupt.AktuelleSpaltenanordnungSetzen(sa);
                    break;
                }
            }
        }

        // Doppelklick auf ausgeblendete Spalte
        private void lvAusgeblendet_MouseDoubleClick(object sender, System.EventArgs e)
        {
            SpaltenEinblenden();
        }

        // Doppelklick auf eingeblendete Spalte
        private void lvEingeblendet_MouseDoubleClick(object sender, System.EventArgs e)
        {
            SpaltenAusblenden();
        }

        // Vor dem Schliessen der Form
        private void FormSpaltenanordnungenVerwalten_Close(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // Runs on every way of closing: stores the window position, then closes the
            // connections and the log.
            Beenden();
        }

        #endregion

        #region Lokale Funktionen der Klasse

        // Einträge einlesen, die als Spaltenanordnungen gesichert wurden
        private bool SicherungenEinlesen(ref System.Collections.Generic.List<syneVo.Spaltenanordnung> Spaltensicherungen)
        {
            // Reads all saved fields of the current Windows user from the import database and
            // groups consecutive rows with the same TabellenId and arrangement name into one
            // Spaltenanordnung; the ORDER BY keeps each arrangement's rows together, which the
            // grouping relies on.
            string SQL = string.Format(@"
SELECT
  TabellenId,
  Spaltenanordnung,
  FeldAlias,
  Width,
  DisplayIndex,
  Visible
FROM
  T_Vwg_DataGrid_Spaltenanordnungen
WHERE
  Anmeldename = '{0}'
ORDER BY
  TabellenId,
  Spaltenanordnung,
  FeldAlias",
            SQLText(System.Environment.UserName));

            // für den Benutzer sind Spaltenanordnungen vorhanden
            if (!m_DBParaKundeSicherung.SQLAbfrage(SQL))
            {
                // A failed query returns false; a query without rows is a success that leaves the
                // list empty.
                if (m_DBParaKundeSicherung.Reader != null) { m_DBParaKundeSicherung.Reader.Close(); }
                return false;
            }
            if (!m_DBParaKundeSicherung.Reader.HasRows)
            {
                if (m_DBParaKundeSicherung.Reader != null) { m_DBParaKundeSicherung.Reader.Close(); }
                return true;
            }
            // Empty strings mark that no arrangement has been started yet.
            string aktSpaltenanordnung = "";
            string aktTabellenId = "";
            syneVo.Spaltenanordnung Anordnung = new syneVo.Spaltenanordnung();
            Anordnung.m_Felder = new System.Collections.Generic.List<syneVo.Feldkonfig>();
            while (m_DBParaKundeSicherung.Reader.Read())
            {
                string TabellenId = m_DBParaKundeSicherung.Reader["TabellenId"].ToString().Trim();
                string Spaltenanordnung = m_DBParaKundeSicherung.Reader["Spaltenanordnung"].ToString().Trim();
                syneVo.Feldkonfig Feld = new syneVo.Feldkonfig();
                Feld.m_FeldAlias = m_DBParaKundeSicherung.Reader["FeldAlias"].ToString().Trim();
                // Width and DisplayIndex go through Convert.ToInt16, so stored values must fit in
                // -32768 to 32767; Visible goes through Convert.ToBoolean.
                Feld.m_Width = Convert.ToInt16(m_DBParaKundeSicherung.Reader["Width"]);
                Feld.m_DisplayIndex = Convert.ToInt16(m_DBParaKundeSicherung.Reader["DisplayIndex"]);
                Feld.m_Visible = Convert.ToBoolean(m_DBParaKundeSicherung.Reader["Visible"]);
                // With rows (T1, A, f1), (T1, A, f2), (T1, B, f1): the first row starts A, the
                // second is appended to A, and the third adds the finished A to the result and
                // starts B with f1.
                if (aktSpaltenanordnung != "" && aktTabellenId != "")
                {
                    if (aktSpaltenanordnung != Spaltenanordnung || aktTabellenId != TabellenId)
                    {
                        // neuen Sichereintrag erstellen
                        Spaltensicherungen.Add(Anordnung);

                        // aktuellen Datensatz fertig
                        aktTabellenId = TabellenId;
                        aktSpaltenanordnung = Spaltenanordnung;
                        Anordnung = new syneVo.Spaltenanordnung();
                        Anordnung.m_Felder = new System.Collections.Generic.List<syneVo.Feldkonfig>();
                        Anordnung.m_TabellenId = aktTabellenId;
                        Anordnung.m_Name = aktSpaltenanordnung;
                        Anordnung.m_Felder.Add(Feld);
                    }
                    else
                    {
                        Anordnung.m_Felder.Add(Feld);
                    }
                }
                else
                {
                    aktTabellenId = TabellenId;
                    aktSpaltenanordnung = Spaltenanordnung;
                    Anordnung.m_TabellenId = aktTabellenId;
                    Anordnung.m_Name = aktSpaltenanordnung;
                    Anordnung.m_Felder.Add(Feld);
                }
            }
            // The last group is added after the loop; there is at least one, since HasRows was
            // true.
            Spaltensicherungen.Add(Anordnung);
            if (m_DBParaKundeSicherung.Reader != null) { m_DBParaKundeSicherung.Reader.Close(); }
            return true;
        }

        /// <summary>
        /// Fills the list with the distinct (TabellenId, name) pairs the current Windows user
        /// already has in the customer database, read through this object's own m_DBParaKunde; the
        /// entries carry no fields, and an empty result still returns true.
        /// </summary>
        private bool HoleAnordnungsnamen(ref System.Collections.Generic.List<syneVo.Spaltenanordnung> AlleSpaltenanordnungen)
        {
            string SQL = string.Format(
@"
SELECT DISTINCT
  TabellenId,
  Spaltenanordnung
FROM
  T_Vwg_DataGrid_Spaltenanordnungen
WHERE
  Anmeldename = '{0}'
ORDER BY
  Spaltenanordnung",
                    SQLText(System.Environment.UserName));

            if (!m_DBParaKunde.SQLAbfrage(SQL))
            {
                if (m_DBParaKunde.Reader != null) { m_DBParaKunde.Reader.Close(); }
                return false;
            }
            if (!m_DBParaKunde.Reader.HasRows)
            {
                if (m_DBParaKunde.Reader != null) { m_DBParaKunde.Reader.Close(); }
                return true;
            }

            while (m_DBParaKunde.Reader.Read())
            {
                syneVo.Spaltenanordnung Anordnung = new syneVo.Spaltenanordnung();
                Anordnung.m_TabellenId = m_DBParaKunde.Reader["TabellenId"].ToString().Trim();
                Anordnung.m_Name = m_DBParaKunde.Reader["Spaltenanordnung"].ToString().Trim();
                AlleSpaltenanordnungen.Add(Anordnung);
            }

            if (m_DBParaKunde.Reader != null) { m_DBParaKunde.Reader.Close(); }
            return true;
        }

        /// <summary>
        /// Replaces m_SQLs with one INSERT per field of every saved arrangement whose TabellenId
        /// and name pair is not in AlleSpaltenanordnungen, all for the current Windows user. Text
        /// values pass through SQLText, numbers are written as they are and the bool is formatted
        /// as True or False; the method always returns true.
        /// </summary>
        private bool SicherungenSQLsErstellen(ref System.Collections.Generic.List<syneVo.Spaltenanordnung> Spaltensicherungen, ref System.Collections.Generic.List<syneVo.Spaltenanordnung> AlleSpaltenanordnungen)
        {
            m_SQLs = new System.Collections.Generic.List<string>();

            // Alle Spaltenanordnungen durchgehen
            foreach (syneVo.Spaltenanordnung Sicherung in Spaltensicherungen)
            {
                // wenn Spaltenanordnung schon vorhanden, dann keine Sicherung
                bool fgVorhanden = false;
                foreach (syneVo.Spaltenanordnung existing in AlleSpaltenanordnungen)
                {
                    if (existing.m_TabellenId == Sicherung.m_TabellenId && existing.m_Name == Sicherung.m_Name)
                    {
                        fgVorhanden = true;
                        break;
                    }
                }
                if (!fgVorhanden)
                {
                    foreach (syneVo.Feldkonfig f in Sicherung.m_Felder)
                    {
                        string SQL = string.Format("INSERT INTO T_Vwg_DataGrid_Spaltenanordnungen (AnmeldeName, TabellenId, Spaltenanordnung, FeldAlias, Width, DisplayIndex, Visible) VALUES('{0}', '{1}', '{2}', '{3}', {4}, {5}, {6})", SQLText(System.Environment.UserName), SQLText(Sicherung.m_TabellenId), SQLText(Sicherung.m_Name), SQLText(f.m_FeldAlias), f.m_Width, f.m_DisplayIndex, f.m_Visible);
                        m_SQLs.Add(SQL);
                    }
                }
            }
            return true;
        }

        // Konfigurationsbereich ausblenden und kleinere Formgröße setzen
        private bool KonfigAusblenden()
        {
            // Shrinks the form to 570 pixels and locks it there with equal minimum and maximum
            // size; always returns true.
            m_FormSpaltenanordnungenVerwalten.Size = new System.Drawing.Size(m_FormWeite - m_gbSpalten.Width - m_xAbstand, m_FormHoehe);
            m_FormSpaltenanordnungenVerwalten.MaximumSize = new System.Drawing.Size(m_FormWeite - m_gbSpalten.Width - m_xAbstand, m_FormHoehe);
            m_FormSpaltenanordnungenVerwalten.MinimumSize = new System.Drawing.Size(m_FormWeite - m_gbSpalten.Width - m_xAbstand, m_FormHoehe);
            m_gbSpalten.Visible = false;
            m_btnKonfig.Text = "Konfiguration einblenden";
            return true;
        }

        // Konfigurationsbereich einblenden und größere Formgröße setzen
        private bool KonfigEinblenden()
        {
            // Widens the form to the full 1480 pixels so the box at x = 540 with width 900 fits;
            // always returns true.
            m_FormSpaltenanordnungenVerwalten.Size = new System.Drawing.Size(m_FormWeite, m_FormHoehe);
            m_FormSpaltenanordnungenVerwalten.MaximumSize = new System.Drawing.Size(m_FormWeite, m_FormHoehe);
            m_FormSpaltenanordnungenVerwalten.MinimumSize = new System.Drawing.Size(m_FormWeite, m_FormHoehe);
            m_gbSpalten.Visible = true;
            m_btnKonfig.Text = "Konfiguration ausblenden";
            return true;
        }

        // Selektierte Datenspalten einblenden, dabei Selektierte hinten ran hängen bzw. ReihenfolgeIndex neu durchnummerieren
        private bool SpaltenEinblenden()
        {
            // Returns false only when the list views do not exist; with nothing selected it
            // returns true without marking a change.
            if (m_lvAusgeblendet == null) { return false; }
            if (m_lvEingeblendet == null) { return false; }
            if (m_lvAusgeblendet.SelectedItems == null) { return true; }
            if (m_lvAusgeblendet.SelectedItems.Count < 1) { return true; }

            UngespeicherteAenderungenIndikatorSetzen();

            // Selektierte Ausgeblendete Spalte einsortieren
            // Listen mit den markierten und nicht markierten Einträgen
            System.Collections.Generic.List<syneVo.Feldkonfig> Selektiert = new System.Collections.Generic.List<syneVo.Feldkonfig>();
            // Collects the hidden fields whose alias matches a selected row and the visible fields
            // selected in the right list; every field with a matching alias is taken, since the
            // inner loops do not stop at the first.
            System.Collections.Generic.List<syneVo.Feldkonfig> aktInEingabeSelektiert = new System.Collections.Generic.List<syneVo.Feldkonfig>();
            foreach (System.Windows.Forms.ListViewItem row in m_lvAusgeblendet.Items)
            {
                // Feldnamen des selektierten Eintrags suchen
                // Zwischeneinträge enthalten keine Werte in der zweiten Spalte
                if (row.Selected && !(string.IsNullOrWhiteSpace(row.SubItems[1].Text)))
                {
                    foreach (syneVo.Feldkonfig f in this.m_AktuellAusgeblendeteSpalten)
                    {
                        if (f.m_FeldAlias == row.SubItems[1].Text)
                        {
                            Selektiert.Add(f);
                        }
                    }
                }
            }
            foreach (System.Windows.Forms.ListViewItem row in m_lvEingeblendet.Items)
            {
                // vorhandene Selektierte spalten finden
                if (row.Selected)
                {
                    foreach (syneVo.Feldkonfig f in this.m_AktuellEingeblendeteSpalten)
                    {
                        // Feldbezeichner des selektierten Eintrags suchen
                        if (f.m_FeldAlias == row.Text)
                        {
                            aktInEingabeSelektiert.Add(f);
                        }
                    }
                }
            }

            // Wenn als letzter in der eingeblendeten Reihe eine Feldkonfig selektiert ist, dann müssen hier die ausgeblendeten Felder angehängt werden
            System.Collections.Generic.List<syneVo.Feldkonfig> EinKonfiguration_Neu = new System.Collections.Generic.List<syneVo.Feldkonfig>();
            System.Collections.Generic.List<syneVo.Feldkonfig> AusKonfiguration_Neu = new System.Collections.Generic.List<syneVo.Feldkonfig>();
            // With a selection in the right list the new fields go right after the last selected
            // visible field, otherwise they are appended: visible [A, B, C] with B selected and X,
            // Y to show gives [A, B, X, Y, C]; with nothing selected on the right it gives [A, B,
            // C, X, Y].
            if (aktInEingabeSelektiert.Count > 0)
            {
                foreach (syneVo.Feldkonfig f in this.m_AktuellEingeblendeteSpalten)
                {
                    EinKonfiguration_Neu.Add(f);
                    if (f == aktInEingabeSelektiert[aktInEingabeSelektiert.Count - 1])
                    {
                        EinKonfiguration_Neu.AddRange(Selektiert);
                    }
                }
            }
            else
            {
                foreach (syneVo.Feldkonfig f in this.m_AktuellEingeblendeteSpalten)
                {
                    EinKonfiguration_Neu.Add(f);
                }
                EinKonfiguration_Neu.AddRange(Selektiert);
            }
            // SetzeDisplayIndexNeu next hands out the DisplayIndex values the fields already
            // carry, sorted, in the new list order.
            this.m_AktuellEingeblendeteSpalten = EinKonfiguration_Neu;

            // DisplayIndex umstellen
            SetzeDisplayIndexNeu();

            // ursprüngliche ausgeblendete Spaltenanordnung finden 
            foreach (syneVo.Feldkonfig f in this.m_AktuellAusgeblendeteSpalten)
            {
                // aktuell selektiertes Feld nicht aufnehmen
                if (!Selektiert.Contains(f))
                {
                    // restliche ausgeblendete Felder packen
                    AusKonfiguration_Neu.Add(f);
                }
            }
            // The remaining hidden fields keep their order; this path does not re-sort them by
            // group.
            this.m_AktuellAusgeblendeteSpalten = AusKonfiguration_Neu;

            // m_Visible has to match the list a field is in: btnSpeichern_Click stores both lists
            // together and LadeSpaltenKonfig splits them by this flag.
            foreach (syneVo.Feldkonfig z in m_AktuellAusgeblendeteSpalten)
            {
                z.m_Visible = false;
            }
            foreach (syneVo.Feldkonfig z in m_AktuellEingeblendeteSpalten)
            {
                z.m_Visible = true;
            }

            // Listview neu laden
            LadeAusgeblendeteSpalten(null);
            LadeEingeblendeteSpalten(null);

            return true;
        }

        // Datenspalte nicht mehr anzeigen
        private bool SpaltenAusblenden()
        {
            // Moves the selected visible fields to the hidden list and sorts that by group; with
            // nothing selected it returns true without marking a change.
            if (m_lvAusgeblendet == null) { return false; }
            if (m_lvEingeblendet == null) { return false; }
            if (m_lvEingeblendet.SelectedItems == null) { return true; }
            if (m_lvEingeblendet.SelectedItems.Count < 1) { return true; }

            UngespeicherteAenderungenIndikatorSetzen();

            // Selektierte Eingeblendete Spalte ausblenden
            // Listen mit den markierten und nicht markierten Einträgen
            System.Collections.Generic.List<syneVo.Feldkonfig> Selektiert = new System.Collections.Generic.List<syneVo.Feldkonfig>();
            // vorhandene Selektierte spalten finden
            foreach (System.Windows.Forms.ListViewItem row in m_lvEingeblendet.Items)
            {
                if (row.Selected)
                {
                    foreach (syneVo.Feldkonfig f in this.m_AktuellEingeblendeteSpalten)
                    {
                        // Feldbezeichner des selektierten Eintrags suchen
                        if (f.m_FeldAlias == row.Text)
                        {
                            Selektiert.Add(f);
                        }
                    }
                }
            }

            // neues Feld EingeblendetListe erstellen
            System.Collections.Generic.List<syneVo.Feldkonfig> EinKonfiguration_Neu = new System.Collections.Generic.List<syneVo.Feldkonfig>();
            // ursprüngliche eingeblendete Spaltenanordnung finden 
            foreach (syneVo.Feldkonfig f in this.m_AktuellEingeblendeteSpalten)
            {
                // aktuell selektiertes Feld nicht aufnehmen
                if (!Selektiert.Contains(f))
                {
                    // restliche eingeblendete Felder packen
                    EinKonfiguration_Neu.Add(f);
                }
            }

            // eingeblendete Felder in Konfiguration rein
            this.m_AktuellEingeblendeteSpalten = EinKonfiguration_Neu;

            // Selektierte zu ausgebledeten Spalten hinzufügen
            m_AktuellAusgeblendeteSpalten.AddRange(Selektiert);

            // erst sortieren nach Gruppe
            System.Collections.Generic.List<syneVo.Feldkonfig> AusKonfiguration_Neu = this.m_AktuellAusgeblendeteSpalten.OrderBy(o => o.m_GruppenIndex).ToList();
            // LINQ OrderBy is stable, so the sort by m_GruppenIndex above and the one by
            // m_FeldGruppe below yield groups ordered by name, each kept in m_GruppenIndex order:
            // (G2, 1), (G1, 3), (G1, 2) becomes (G1, 2), (G1, 3), (G2, 1).
            this.m_AktuellAusgeblendeteSpalten = AusKonfiguration_Neu;

            // dann sortieren nach Feldgruppe
            System.Collections.Generic.List<syneVo.Feldkonfig> NeuAusgeblendeteSpalten = this.m_AktuellAusgeblendeteSpalten.OrderBy(o => o.m_FeldGruppe).ToList();
            this.m_AktuellAusgeblendeteSpalten = NeuAusgeblendeteSpalten;
            foreach (syneVo.Feldkonfig z in m_AktuellAusgeblendeteSpalten)
            {
                z.m_Visible = false;
            }
            foreach (syneVo.Feldkonfig z in m_AktuellEingeblendeteSpalten)
            {
                z.m_Visible = true;
            }

            // Listview neu laden
            LadeAusgeblendeteSpalten(null);
            LadeEingeblendeteSpalten(null);

            // keine einzige Sichtbare Spalte, dann keine Speicherbarkeit
            if (m_lvEingeblendet.Items.Count < 1)
            {
                // Overrides the Speichern state set by UngespeicherteAenderungenIndikatorSetzen:
                // an arrangement without any visible column cannot be saved.
                m_btnSpeichern.Enabled = false;
            }
            else
            {
                m_btnSpeichern.Enabled = true;
            }

            return true;
        }


        /// <summary>
        /// Moves each selected visible field one place up; if any selected field is already first,
        /// nothing moves and no change is marked. Fields move top first, so a selected block moves
        /// as a whole: [A, B, C, D] with B and C selected becomes [B, A, C, D], then [B, C, A, D];
        /// in the opposite order B would be swapped back behind C. The aliases are passed to
        /// LadeEingeblendeteSpalten to reselect the rows for the next click.
        /// </summary>
        private bool SpalteNachOben()
        {
            if (m_lvEingeblendet == null) { return false; }
            if (m_lvEingeblendet.SelectedItems == null) { return true; }
            if (m_lvEingeblendet.SelectedItems.Count < 1) { return true; }

            bool fgUnveraenderbar = false;

            // Selektierte Spalte holen
            System.Collections.Generic.List<syneVo.Feldkonfig> Selektiert = new System.Collections.Generic.List<syneVo.Feldkonfig>();
            System.Collections.Generic.List<string> SelektiertAliase = new System.Collections.Generic.List<string>();
            foreach (System.Windows.Forms.ListViewItem row in m_lvEingeblendet.Items)
            {
                if (row.Selected)
                {
                    // Stops at the first field with the row's alias, so with duplicate aliases
                    // only the first one moves.
                    for (int i = 0; i < this.m_AktuellEingeblendeteSpalten.Count; i++)
                    {
                        if (this.m_AktuellEingeblendeteSpalten[i].m_FeldAlias == row.Text)
                        {
                            Selektiert.Add(this.m_AktuellEingeblendeteSpalten[i]);
                            SelektiertAliase.Add(row.Text);
                            if (i == 0)
                            {
                                fgUnveraenderbar = true;
                                break;
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
            }
            if (fgUnveraenderbar)
            {
                return true;
            }

            UngespeicherteAenderungenIndikatorSetzen();
            foreach (syneVo.Feldkonfig f in Selektiert)
            {
                // SetzeEinsNachOben assigns a new list through ref, which replaces
                // m_AktuellEingeblendeteSpalten itself.
                SetzeEinsNachOben(f, ref this.m_AktuellEingeblendeteSpalten);
            }

            // So jetzt alle DisplayIndexe durchgehen und neu durchnummerieren
            SetzeDisplayIndexNeu();
            LadeEingeblendeteSpalten(SelektiertAliase);
            return true;
        }

        /// <summary>
        /// Mirror of SpalteNachOben: cancelled if a selected field is already last, and fields move
        /// bottom first, so [A, B, C, D] with B and C selected becomes [A, B, D, C] and then [A, D,
        /// B, C].
        /// </summary>
        private bool SpalteNachUnten()
        {
            if (m_lvEingeblendet == null) { return false; }
            if (m_lvEingeblendet.SelectedItems == null) { return true; }
            if (m_lvEingeblendet.SelectedItems.Count < 1) { return true; }

            bool fgUnveraenderbar = false;

            // Selektierte Spalte holen
            System.Collections.Generic.List<syneVo.Feldkonfig> Selektiert = new System.Collections.Generic.List<syneVo.Feldkonfig>();
            System.Collections.Generic.List<string> SelektiertAliase = new System.Collections.Generic.List<string>();
            foreach (System.Windows.Forms.ListViewItem row in m_lvEingeblendet.Items)
            {
                if (row.Selected)
                {
                    for (int i = 0; i < this.m_AktuellEingeblendeteSpalten.Count; i++)
                    {
                        if (this.m_AktuellEingeblendeteSpalten[i].m_FeldAlias == row.Text)
                        {
                            Selektiert.Add(this.m_AktuellEingeblendeteSpalten[i]);
                            SelektiertAliase.Add(row.Text);
                            if (i == this.m_AktuellEingeblendeteSpalten.Count - 1)
                            {
                                fgUnveraenderbar = true;
                                break;
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
            }
            if (fgUnveraenderbar)
            {
                return true;
            }

            UngespeicherteAenderungenIndikatorSetzen();
            // Reverse order keeps a selected block together as it moves down.
            for (int i = Selektiert.Count - 1; i >= 0; i--)
            {
                SetzeEinsNachUnten(Selektiert[i], ref this.m_AktuellEingeblendeteSpalten);
            }

            // So jetzt alle DisplayIndexe durchgehen und neu durchnummerieren
            SetzeDisplayIndexNeu();
            LadeEingeblendeteSpalten(SelektiertAliase);
            return true;
        }

        /// <summary>
        /// Gives the visible fields, in list order, the DisplayIndex values they already hold,
        /// sorted ascending, so the set of values stays the same and only their order follows the
        /// list: A=0, B=1, X=5, Y=3, C=2 in that order gets 0, 1, 2, 3, 5. Always returns true.
        /// </summary>
        private bool SetzeDisplayIndexNeu()
        {
            System.Collections.Generic.List<int> DisplayIndexe = new System.Collections.Generic.List<int>();
            foreach (syneVo.Feldkonfig f in m_AktuellEingeblendeteSpalten)
            {
                DisplayIndexe.Add(f.m_DisplayIndex);
            }
            DisplayIndexe.Sort();
            for (int i = 0; i < this.m_AktuellEingeblendeteSpalten.Count; i++)
            {
                m_AktuellEingeblendeteSpalten[i].m_DisplayIndex = DisplayIndexe[i];
            }
            return true;
        }

        /// <summary>
        /// Builds a new list in which f swaps places with its predecessor: every element other than
        /// f is copied, and when the next element is f, f is written before it. f must not be
        /// first, since no predecessor would then write it and it would drop out; SpalteNachOben
        /// ensures this. Assigning quelle through ref replaces the caller's list.
        /// </summary>
        private void SetzeEinsNachOben(syneVo.Feldkonfig f, ref System.Collections.Generic.List<syneVo.Feldkonfig> quelle)
        {
            System.Collections.Generic.List<syneVo.Feldkonfig> aktEingebledet_Neu = new System.Collections.Generic.List<syneVo.Feldkonfig>();
            for (int i = 0; i < quelle.Count; i++)
            {
                if (quelle[i] != f)
                {
                    if (i < quelle.Count - 1)
                    {
                        if (quelle[i + 1] == f)
                        {
                            aktEingebledet_Neu.Add(f);
                            aktEingebledet_Neu.Add(quelle[i]);
                        }
                        else
                        {
                            aktEingebledet_Neu.Add(quelle[i]);
                        }
                    }
                    else
                    {
                        aktEingebledet_Neu.Add(quelle[i]);
                    }
                }
            }
            quelle = aktEingebledet_Neu;
        }

        /// <summary>
        /// Same swap with the successor: walks from the end writing f before the element that
        /// follows it, then reverses the result, so [A, B, C] moving B builds [B, C, A] and ends as
        /// [A, C, B]. f must not be last, which SpalteNachUnten ensures.
        /// </summary>
        private void SetzeEinsNachUnten(syneVo.Feldkonfig f, ref System.Collections.Generic.List<syneVo.Feldkonfig> quelle)
        {
            System.Collections.Generic.List<syneVo.Feldkonfig> aktEingebledet_Neu = new System.Collections.Generic.List<syneVo.Feldkonfig>();
            for (int i = quelle.Count - 1; i >= 0; i--)
            {
                if (quelle[i] != f)
                {
                    if (i > 0)
                    {
                        if (quelle[i - 1] == f)
                        {
                            aktEingebledet_Neu.Add(f);
                            aktEingebledet_Neu.Add(quelle[i]);
                        }
                        else
                        {
                            aktEingebledet_Neu.Add(quelle[i]);
                        }
                    }
                    else
                    {
                        aktEingebledet_Neu.Add(quelle[i]);
                    }
                }
            }
            System.Collections.Generic.List<syneVo.Feldkonfig> EinListe = new System.Collections.Generic.List<syneVo.Feldkonfig>();
            for (int i = aktEingebledet_Neu.Count - 1; i >= 0; i--)
            {
                EinListe.Add(aktEingebledet_Neu[i]);
            }
            quelle = EinListe;
        }

        /// <summary>
        /// Returns the entry of m_FormHaupt.m_Spaltenanordnungen whose trimmed name equals
        /// m_AktuellerEintrag, or null when no row is selected or no name matches; the first match
        /// wins.
        /// </summary>
        private syneVo.Spaltenanordnung HoleAusgewaehlteAnordnung()
        {
            if (m_lvAnordnungen == null) { return null; }
            if (m_lvAnordnungen.SelectedItems.Count < 1) { return null; }

            foreach (syneVo.Spaltenanordnung sa in m_FormHaupt.m_Spaltenanordnungen)
            {
                if (sa.m_Name.Trim() == m_AktuellerEintrag)
                {
                    return sa;
                }
            }
            return null;
        }

        #endregion

        #region interne Unterroutinen

        // Ungespeicherte Änderung wurde signalisiert
        private bool UngespeicherteAenderungenIndikatorSetzen()
        {
            // Locks everything that would switch or leave the current arrangement (list, Neu,
            // Kopieren, Löschen, Konfig, Send, Sichern, Import) and enables Speichern and
            // Zurücksetzen, the two ways out of this state; an already open configuration box
            // stays open.
            m_fgUngespeicherteAenderung = true;
            m_lvAnordnungen.Enabled = false;
            m_btnNeu.Enabled = false;
            m_btnKopieren.Enabled = false;
            m_btnLoeschen.Enabled = false;
            m_btnKonfig.Enabled = false;
            m_btnBenutzer.Enabled = false;
            m_btnSichern.Enabled = false;
            m_btnImport.Enabled = false;
            m_btnSpeichern.Enabled = true;
            m_btnZuruecksetzen.Enabled = true;
            return true;
        }

        // Ungespeicherte Änderungen wurden aufgelöst
        private bool UngespeicherteAenderungenIndikatorZuruecksetzen()
        {
            // Unlocks the controls: Kopieren, Löschen and Konfig only with a selected arrangement,
            // Send only when a user is chosen as well; Speichern and Zurücksetzen go off.
            bool fgAnordnungAu = PruefeAnordnungAusgewaehlt();
            bool fgBenutzerAu = PruefeBenutzerAusgewaehlt();

            m_fgUngespeicherteAenderung = false;
            m_lvAnordnungen.Enabled = true;
            m_btnNeu.Enabled = true;
            m_btnSichern.Enabled = true;
            m_btnImport.Enabled = true;
            if (fgAnordnungAu)
            {
                m_btnKopieren.Enabled = true;
                m_btnLoeschen.Enabled = true;
                m_btnKonfig.Enabled = true;
                if (fgBenutzerAu)
                {
                    m_btnBenutzer.Enabled = true;
                }
                else
                {
                    m_btnBenutzer.Enabled = false;
                }
            }
            else
            {
                m_btnKopieren.Enabled = false;
                m_btnLoeschen.Enabled = false;
                m_btnKonfig.Enabled = false;
                m_btnBenutzer.Enabled = false;
            }
            m_btnSpeichern.Enabled = false;
            m_btnZuruecksetzen.Enabled = false;
            return true;
        }

        // Einträge verschiedener Eventhandler setzen und laden
        private void EintragSetzen(string Eintrag, bool fgCheckedSetzen)
        {
            // Loads the named arrangement into the dialog or, for an empty name, clears it;
            // Speichern and Zurücksetzen go off because the dialog now matches the stored state.
            // Setting the name box raises TextChanged, so callers that must not count this as an
            // edit detach the handlers first.
            m_btnNeu.Enabled = true;
            m_btnZuruecksetzen.Enabled = false;
            m_btnSpeichern.Enabled = false;

            if (!string.IsNullOrWhiteSpace(Eintrag))
            {
                m_AktuellerEintrag = Eintrag;
                m_tbNeueAnordnung.Text = m_AktuellerEintrag;
                m_tbNeueAnordnung.Enabled = true;
                m_btnLoeschen.Enabled = true;
                m_btnKonfig.Enabled = true;
                m_btnKopieren.Enabled = true;
                m_cbStartAnordnung.Enabled = true;

                // Needs a selected row and a matching name in FormHaupt's list, since the flag
                // read below comes from this result.
                m_AktuelleAnordnung = HoleAusgewaehlteAnordnung();
                LadeSpaltenKonfig();
                // With fgCheckedSetzen false the checkbox keeps its state; callers pass false only
                // together with an empty name, where this branch is not reached.
                if (fgCheckedSetzen)
                {
                    if (m_AktuelleAnordnung.m_fgIstStartAnordnung)
                    {
                        m_cbStartAnordnung.Checked = true;
                    }
                    else
                    {
                        m_cbStartAnordnung.Checked = false;
                    }
                }
            }
            else
            {
                m_AktuellerEintrag = "";
                m_tbNeueAnordnung.Text = m_AktuellerEintrag;
                m_tbNeueAnordnung.Enabled = false;
                m_btnLoeschen.Enabled = false;
                m_btnKonfig.Enabled = false;
                m_btnKopieren.Enabled = false;
                m_cbStartAnordnung.Enabled = false;
                // With no arrangement LadeSpaltenKonfig only empties the two list views.
                m_AktuelleAnordnung = null;
                LadeSpaltenKonfig();
                m_cbStartAnordnung.Checked = false;
            }
        }

        // Prüft ob eine Anordnung angeklickt wurde
        private bool PruefeAnordnungAusgewaehlt()
        {
            // True when at least one row of m_lvAnordnungen is selected.
            if (m_lvAnordnungen.SelectedItems != null)
            {
                if (m_lvAnordnungen.SelectedItems.Count > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        // Prüft ob ein Benutzer ausgewählt wurde
        private bool PruefeBenutzerAusgewaehlt()
        {
            // True unless the combo shows the empty first item or nothing at all.
            if (string.IsNullOrWhiteSpace(m_cbBenutzer.Text))
            {
                return false;
            }
            return true;
        }

        // Prüft ob der Name in der Textbox schon in der Liste vorhanden ist
        private bool PruefeNameVorhanden()
        {
            // Compares the trimmed text with every row, also trimmed; the comparison is ordinal
            // and case-sensitive, so "Lager" and "lager" count as different names.
            if (m_lvAnordnungen != null)
            {
                if (m_lvAnordnungen.Items.Count < 1) { return false; }
                foreach (System.Windows.Forms.ListViewItem Eintrag in m_lvAnordnungen.Items)
                {
                    if (Eintrag.Text.Trim() == m_tbNeueAnordnung.Text.Trim())
                    {
                        return true;
                    }
                }
                return false;
            }
            else
            {
                return false;
            }
        }


        // Laden der bisherigen Spaltenanordnungen, dabei die Selektion löschen
        private bool LadeAnordnungen()
        {
            // Rebuilds the list from m_FormHaupt.m_Spaltenanordnungen in its order, one row per
            // arrangement with the untrimmed name; the rebuilt list has no selection.
            m_lvAnordnungen.Items.Clear();
            if (m_lvAnordnungen == null) { return false; }
            if (m_FormHaupt.m_Spaltenanordnungen.Count < 1) { return true; }

            foreach (syneVo.Spaltenanordnung sa in m_FormHaupt.m_Spaltenanordnungen)
            {
                System.Windows.Forms.ListViewItem neu = new System.Windows.Forms.ListViewItem();
                neu.Text = sa.m_Name;
                m_lvAnordnungen.Items.Add(neu);
            }
            return true;
        }

        // Laden der in Frage kommenden Benutzer
        private bool LadeBenutzer()
        {
            // Starts with an empty item so that no user is chosen by default; m_Benutzer and the
            // combo are filled in the same order.
            m_Benutzer = new System.Collections.Generic.List<Benutzer>();
            m_cbBenutzer.Items.Clear();
            m_cbBenutzer.Items.Add("");

            // All users in T_Vwg_Rechte except the current Windows login, which is passed through
            // SQLText.
            string SQL = string.Format(@"
SELECT
  AnmeldeName,
  BenutzerKlarname
FROM
  T_Vwg_Rechte
WHERE
  AnmeldeName <> '{0}'
ORDER BY
  AnmeldeName",
            SQLText(System.Environment.UserName));

            if (!m_FormHaupt.m_DBPara.SQLAbfrage(SQL))
            {
                // The reader of FormHaupt's m_DBPara is closed on every exit when it is still
                // open.
                if (m_FormHaupt.m_DBPara.Reader != null && !m_FormHaupt.m_DBPara.Reader.IsClosed) { m_FormHaupt.m_DBPara.Reader.Close(); }
                return false;
            }
            if (!m_FormHaupt.m_DBPara.Reader.HasRows)
            {
                if (m_FormHaupt.m_DBPara.Reader != null && !m_FormHaupt.m_DBPara.Reader.IsClosed) { m_FormHaupt.m_DBPara.Reader.Close(); }
                return true;
            }

            while (m_FormHaupt.m_DBPara.Reader.Read())
            {
                Benutzer b = new Benutzer();
                b.m_AnmeldeName = m_FormHaupt.m_DBPara.Reader["AnmeldeName"].ToString().Trim();
                b.m_BenutzerKlarname = m_FormHaupt.m_DBPara.Reader["BenutzerKlarname"].ToString().Trim();
                // Display text is "login (clear name)", or just the login when the clear name is
                // blank, e.g. "user1 (Name)" or "user1".
                b.m_AngezeigterName = string.IsNullOrWhiteSpace(b.m_BenutzerKlarname) ? b.m_AnmeldeName : (b.m_AnmeldeName + " (" + b.m_BenutzerKlarname + ")");
                m_Benutzer.Add(b);
                m_cbBenutzer.Items.Add(b.m_AngezeigterName);
            }

            if (m_FormHaupt.m_DBPara.Reader != null && !m_FormHaupt.m_DBPara.Reader.IsClosed) { m_FormHaupt.m_DBPara.Reader.Close(); }

            return true;
        }

        /// <summary>
        /// Fills Anordnungen with the distinct arrangement names the given login has for
        /// FormHaupt's current table (m_TabellenInfo.Id), read through FormHaupt's m_DBParaKunde; a
        /// null list is replaced by a new one, otherwise it is cleared first. Returns false only
        /// when the query fails.
        /// </summary>
        private bool HoleBenutzerAnordnugnen(string Benutzer, ref System.Collections.Generic.List<string> Anordnungen)
        {
            if (Anordnungen == null)
            {
                Anordnungen = new System.Collections.Generic.List<string>();
            }
            else
            {
                Anordnungen.Clear();
            }
            string SQL = string.Format(@"
SELECT DISTINCT
  Spaltenanordnung
FROM
  T_Vwg_DataGrid_Spaltenanordnungen
WHERE
  AnmeldeName = '{0}'
  AND TabellenId = '{1}'
ORDER BY
  Spaltenanordnung",
            SQLText(Benutzer),
            m_FormHaupt.m_TabellenInfo.Id);

            if (!m_FormHaupt.m_DBParaKunde.SQLAbfrage(SQL))
            {
                if (m_FormHaupt.m_DBParaKunde.Reader != null && !m_FormHaupt.m_DBParaKunde.Reader.IsClosed) { m_FormHaupt.m_DBParaKunde.Reader.Close(); }
                return false;
            }
            if (!m_FormHaupt.m_DBParaKunde.Reader.HasRows)
            {
                if (m_FormHaupt.m_DBParaKunde.Reader != null && !m_FormHaupt.m_DBParaKunde.Reader.IsClosed) { m_FormHaupt.m_DBParaKunde.Reader.Close(); }
                return true;
            }

            while (m_FormHaupt.m_DBParaKunde.Reader.Read())
            {
                Anordnungen.Add(m_FormHaupt.m_DBParaKunde.Reader["Spaltenanordnung"].ToString().Trim());
            }
            if (m_FormHaupt.m_DBParaKunde.Reader != null && !m_FormHaupt.m_DBParaKunde.Reader.IsClosed) { m_FormHaupt.m_DBParaKunde.Reader.Close(); }

            return true;
        }
        // Laden der aktuellen in den Tabs angezeigten Spaltenkonfiguration
        private bool LadeSpaltenKonfig()
        {
            // Puts each field of m_AktuelleAnordnung, passed through m_FormHaupt.FeldkonfigKopie,
            // into the visible or hidden working list by m_Visible, sorts the visible ones by
            // DisplayIndex and refills both list views; hidden fields keep the order of m_Felder.
            if (m_AktuelleAnordnung != null)
            {
                if (m_AktuellAusgeblendeteSpalten == null)
                {
                    m_AktuellAusgeblendeteSpalten = new System.Collections.Generic.List<syneVo.Feldkonfig>();
                }
                else
                {
                    m_AktuellAusgeblendeteSpalten.Clear();
                }
                if (m_AktuellEingeblendeteSpalten == null)
                {
                    m_AktuellEingeblendeteSpalten = new System.Collections.Generic.List<syneVo.Feldkonfig>();
                }
                else
                {
                    m_AktuellEingeblendeteSpalten.Clear();
                }
                foreach (syneVo.Feldkonfig f in m_AktuelleAnordnung.m_Felder)
                {
                    // Kopie von Feldkonfiguration erstellen und einsortieren
                    syneVo.Feldkonfig fCopy = m_FormHaupt.FeldkonfigKopie(f);
                    if (fCopy.m_Visible)
                    {
                        // eingeblendetes Feld dazunehmen
                        m_AktuellEingeblendeteSpalten.Add(fCopy);
                    }
                    else
                    {
                        // ausgeblendetes Feld dazunehmen
                        m_AktuellAusgeblendeteSpalten.Add(fCopy);
                    }
                }
                // eingeblendete Felder noch nach DisplayIndex sortieren
                System.Collections.Generic.List<syneVo.Feldkonfig> NeuEingeblendeteSpalten = this.m_AktuellEingeblendeteSpalten.OrderBy(o => o.m_DisplayIndex).ToList();
                this.m_AktuellEingeblendeteSpalten = NeuEingeblendeteSpalten;

                this.LadeAusgeblendeteSpalten(null);
                this.LadeEingeblendeteSpalten(null);
            }
            else
            {
                m_lvAusgeblendet.Items.Clear();
                m_lvEingeblendet.Items.Clear();
            }

            return true;
        }

        // Laden der ausgeblendeten Spalten
        private bool LadeAusgeblendeteSpalten(System.Collections.Generic.List<string> MarkierteEintraege)
        {
            // Each hidden field becomes a row with an empty first column and the alias in the
            // second; a header row with the group name and an empty second column comes before the
            // first field and wherever a field's group differs from the one before, so groups [G1,
            // G1, G2, G1] give headers G1, G2 and G1 again.
            m_lvAusgeblendet.Items.Clear();

            // bei jedem Gruppenwechsel eine Gruppenzeile einfügen
            for (int i = 0; i < m_AktuellAusgeblendeteSpalten.Count; i++)
            {
                if (i == 0)
                {
                    System.Windows.Forms.ListViewItem neu = new System.Windows.Forms.ListViewItem();
                    neu.Text = m_AktuellAusgeblendeteSpalten[i].m_FeldGruppe;
                    neu.SubItems.Add("");
                    m_lvAusgeblendet.Items.Add(neu);
                }
                else if (m_AktuellAusgeblendeteSpalten[i].m_FeldGruppe != m_AktuellAusgeblendeteSpalten[i - 1].m_FeldGruppe)
                {
                    System.Windows.Forms.ListViewItem neu = new System.Windows.Forms.ListViewItem();
                    neu.Text = m_AktuellAusgeblendeteSpalten[i].m_FeldGruppe;
                    neu.SubItems.Add("");
                    m_lvAusgeblendet.Items.Add(neu);
                }

                System.Windows.Forms.ListViewItem eintrag = new System.Windows.Forms.ListViewItem();
                eintrag.Text = "";
                eintrag.SubItems.Add(m_AktuellAusgeblendeteSpalten[i].m_FeldAlias);
                m_lvAusgeblendet.Items.Add(eintrag);

            }

            // Selektierte Spalten markieren -bei Duplikaten werden auch die Duplikate markiert-
            if (!(MarkierteEintraege == null))
            {
                // Selects rows whose second column equals a given alias; header rows have an empty
                // second column and match only an empty string.
                if (MarkierteEintraege.Count > 0)
                {
                    foreach (System.Windows.Forms.ListViewItem row in m_lvAusgeblendet.Items)
                    {
                        foreach (string markEintrag in MarkierteEintraege)
                        {
                            if (markEintrag == row.SubItems[1].Text)
                            {
                                row.Selected = true;
                                break;
                            }
                        }
                    }
                }
            }

            return true;
        }

        // Laden der eingeblendeten Spalten
        private bool LadeEingeblendeteSpalten(System.Collections.Generic.List<string> MarkierteEintraege)
        {
            // One row per visible field in list order: alias, then DisplayIndex. Rows whose alias
            // is in MarkierteEintraege are selected again, which lets the move methods keep the
            // selection; every row with such an alias is selected.
            m_lvEingeblendet.Items.Clear();
            foreach (syneVo.Feldkonfig f in m_AktuellEingeblendeteSpalten)
            {
                System.Windows.Forms.ListViewItem eintrag = new System.Windows.Forms.ListViewItem();
                eintrag.Text = f.m_FeldAlias;
                eintrag.SubItems.Add(f.m_DisplayIndex.ToString());
                m_lvEingeblendet.Items.Add(eintrag);
            }
            if (!(MarkierteEintraege == null))
            {
                if (MarkierteEintraege.Count > 0)
                {
                    foreach (System.Windows.Forms.ListViewItem row in m_lvEingeblendet.Items)
                    {
                        foreach (string markEintrag in MarkierteEintraege)
                        {
                            if (markEintrag == row.Text)
                            {
                                row.Selected = true;
                                break;
                            }
                        }
                    }
                }
            }
            return true;
        }

        // Verbindungsaufbau mit Datenquelle
        private bool DatenQuelleVerbinden(string DatenQuellenName)
        {
            // kommen aus der Datenquellentabelle
            string DatenquellenProvider = "";
            // Resolves a data source by name from T_Daten_Quellen and T_Daten_Provider through
            // FormHaupt's m_DBPara, fills the placeholders of the provider's connection string,
            // connects a new m_DB and runs any statements stored to follow the connection; errors
            // are logged and return false.
            string VerbindungsString = "";
            string DBMS = "";
            string Datenquelle = "";
            string Anmeldename = "";
            string Kennwort = "";
            string SQLNachVerbindung = "";
            try
            {
                string SQL = "";

                // Prefers a data source named "<name>_SYVELIO" when one exists, and then uses that
                // name from here on.
                if (m_FormHaupt.m_fgSYVELIO)
                {
                    // If this query fails or finds no row, the plain name is kept.
                    SQL = string.Format(@"SELECT * FROM T_Daten_Quellen WHERE Name = '{0}'", SQLText(DatenQuellenName + "_SYVELIO"));
                    if (m_FormHaupt.m_DBPara.SQLAbfrage(SQL))
                    {
                        if (m_FormHaupt.m_DBPara.Reader.Read())
                        {
                            DatenQuellenName = DatenQuellenName + "_SYVELIO";
                            m_FormHaupt.m_DBPara.Reader.Close();
                        }
                    }
                }

                SQL = string.Format(
@"SELECT
                                        p.Provider,
                                        p.VerbindungsString,
                                        p.DBMS,
                                        q.Datenquelle,
                                        q.Anmeldename,
                                        q.Kennwort,
                                        q.SQLNachVerbindung 
                                      FROM
                                        T_Daten_Provider p,
                                        T_Daten_Quellen q
                                      WHERE
                                        p.Name = q.Provider
                                        AND q.Name = '{0}'",
                SQLText(DatenQuellenName));

                if (!m_FormHaupt.m_DBPara.SQLAbfrage(SQL))
                {
                    return false;
                }
                if (m_FormHaupt.m_DBPara.Reader.Read())
                {
                    DatenquellenProvider = m_FormHaupt.m_DBPara.Reader["Provider"].ToString();
                    VerbindungsString = m_FormHaupt.m_DBPara.Reader["VerbindungsString"].ToString();
                    DBMS = m_FormHaupt.m_DBPara.Reader["DBMS"].ToString();
                    Datenquelle = m_FormHaupt.m_DBPara.Reader["DatenQuelle"].ToString();
                    Anmeldename = m_FormHaupt.m_DBPara.Reader["Anmeldename"].ToString();
                    Kennwort = m_FormHaupt.m_DBPara.Reader["Kennwort"].ToString();
                    SQLNachVerbindung = m_FormHaupt.m_DBPara.Reader["SQLNachVerbindung"].ToString();

                    // generische Datenprovider werden verarbeitet
                    if (System.Text.RegularExpressions.Regex.IsMatch(DatenquellenProvider, @"^System\.Data\.OleDb", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                    {
                        // ^JetProvider is replaced only for providers whose name starts with
                        // System.Data.OleDb, compared case-insensitively.
                        VerbindungsString = VerbindungsString.Replace("^JetProvider", this.m_FormHaupt.m_JetProvider);
                    }
                }
                m_FormHaupt.m_DBPara.Reader.Close();

                // Bei Jet relative Pfadangaben der Datenbank (rechnet von MDE)
                // auf absolute Pfade umstellen
                if (DBMS == "Jet" && System.IO.Path.GetDirectoryName(Datenquelle) == "")
                {
                    // A Jet database given without a folder is placed in the folder of the
                    // parameter database, so Daten.mdb is looked for next to m_MDBParaPfad.
                    Datenquelle = System.IO.Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad) + "\\" + Datenquelle;
                }

                if (Kennwort == "")
                {
                    // An empty password is replaced by a fixed default before the placeholders are
                    // filled.
                    Kennwort = "Admin";
                }

                // Placeholders are filled in this order: ^Datenquelle, ^Anmeldename, ^Kennwort.
                VerbindungsString = VerbindungsString.Replace("^Datenquelle", Datenquelle);
                VerbindungsString = VerbindungsString.Replace("^Anmeldename", Anmeldename);
                VerbindungsString = VerbindungsString.Replace("^Kennwort", Kennwort);

                if (DatenQuellenName.ToUpper() == "CVUDV")
                {
                    // For the source named CVUDV, in any letter case, the connection string of
                    // m_DBPara replaces the built one, while the provider read from the table is
                    // kept.
                    VerbindungsString = m_FormHaupt.m_DBPara.VerbindungsString;
                }

                m_DB = new SYVELIO.DBFactory();
                if (!m_DB.Verbinden(DatenquellenProvider, VerbindungsString))
                {
                    if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.hoch, string.Format("Verbindung mit Datenquelle {0} konnte nicht hergestellt werden", DatenQuellenName)); }
                    return false;
                }

                // wenn ein SQL vorhanden ist, dann ausführen
                if (!string.IsNullOrEmpty(SQLNachVerbindung.Trim()))
                {
                    // Statements are separated by lines holding only "#" and optional blanks, so
                    // "A", newline, "#", newline, "B" gives two statements; the first failing one
                    // is logged and stops the rest.
                    string[] EinzelSQLs = System.Text.RegularExpressions.Regex.Split(SQLNachVerbindung, @"^\s*#\s*$", System.Text.RegularExpressions.RegexOptions.Multiline);
                    foreach (string s in EinzelSQLs)
                    {
                        if (!m_DB.SQLAktion(s))
                        {
                            if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.hoch, string.Format("Fehler beim Ausführen des SQLs! SQL:\r\n\r\n{0}\r\n", s)); }
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.hoch, string.Format("Beim Verbinden mit der Datenquelle {0} ist ein Fehler aufgetreten! Ausnahme:\r\n\r\n{1}\r\n", DatenQuellenName, ex.ToString())); }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs every non-blank statement of m_SQLs on m_DBParaKunde inside one transaction: the
        /// first failure is logged, the transaction is cancelled and false returned; otherwise it
        /// is ended and true returned. An empty m_SQLs still opens and ends a transaction.
        /// </summary>
        private bool KundenParaSQLsAusfuehren()
        {
            m_DBParaKunde.TransaktionBeginnen();

            foreach (string sSql in m_SQLs)
            {
                if (!string.IsNullOrWhiteSpace(sSql) && !m_DBParaKunde.SQLAktion(sSql))
                {
                    if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.hoch, string.Format("      \t  SQL fehlgeschlagen:\r\n\r\n{0}\r\n", sSql)); }
                    m_DBParaKunde.TransaktionAbbrechen();
                    return false;
                }
            }

            m_DBParaKunde.TransaktionBeenden();
            return true;
        }

        // Form speichern
        private bool FormSpeichern()
        {
            // Writes position and size through FormHaupt's m_DBParaKunde; an exception is logged
            // and gives false.
            try
            {
                // Formularposition und -größe speichern
                syneVo.DiensteAllgemein.FormPositionSchreiben(m_FormSpaltenanordnungenVerwalten, m_FormHaupt.m_DBParaKunde);
            }
            catch (Exception ex)
            {
                if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.hoch, string.Format("Beim Schliessen der Form ist ein Fehler aufgetreten! Ausnahme:\r\n\r\n{0}\r\n", ex.ToString())); }
                return false;
            }
            return true;
        }

        // Verbindungen schliessen
        private void VerbindungenSchliessen()
        {
            // Closes this object's own connections and the log; FormHaupt's connections are left
            // as they are.
            if (m_DB != null) { m_DB.Schliessen(); }
            if (m_DBPara != null) { m_DBPara.Schliessen(); }
            if (m_DBParaKunde != null) { m_DBParaKunde.Schliessen(); }
            if (m_Log != null) { m_Log.Schliessen(); }
        }

        // Log öffnen und Anzeige merken
        private void OeffneLog()
        {
            // Opens the log file in Notepad at most once, and only when m_fgZeigeLog was set;
            // Beenden calls it after the log has been closed.
            if (m_Log != null && m_fgZeigeLog && !m_fgLogAngezeigt)
            {
                m_fgLogAngezeigt = true;
                System.Diagnostics.Process.Start("notepad.exe", m_Log.m_LogDateiPfad);
            }
        }

        /// <summary>
        /// Closing sequence run from FormClosing: store the form position, close connections and
        /// log, then open the log if storing failed; a failure does not stop the close.
        /// </summary>
        private void Beenden()
        {
            if (!FormSpeichern())
            {
                if (m_Log != null) { m_Log.Eintrag(SYVELIO.Log.Wichtigkeit.hoch, string.Format("Beim Schliessen der Form ist ein Fehler aufgetreten!")); }
                m_fgZeigeLog = true;
                // kein Return hier, trotzdem aufräumen und verlassen
            }

            VerbindungenSchliessen();

            OeffneLog();

        }

        // Textwert für ein SQL-Literal maskieren
        private static string SQLText(string Wert)
        {
            // Doubles every single quote so the value fits inside a quoted SQL literal, e.g. ab'c
            // becomes ab''c; null becomes an empty string.
            return Wert == null ? "" : Wert.Replace("'", "''");
        }

        #endregion

        /// <summary>
        /// One entry of the user combo: the login name used for storage, the clear name from
        /// T_Vwg_Rechte, and the shown text that btnBenutzer_Click matches on.
        /// </summary>
        private class Benutzer
        {
            public string m_AnmeldeName;
            public string m_BenutzerKlarname;
            public string m_AngezeigterName;
        }
    }
}
