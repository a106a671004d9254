/*
 * Shows a borderless, always-on-top dialog in which the user picks one project as the source of
 * contacts (Schriftverkehr, Bauherr, Kostentraeger) and any number of target projects. The
 * constructor marks every project as a target in its TemporäreDatenablage and sorts them by street
 * and house number. Load then fills the target list in that order, and fills the source list only
 * with projects that have at least one non-empty contact, sorted by Bauherr name. The check
 * handlers keep ausgewaehltes_quellprojekt and each "MarkiertAlsZielprojekt" entry in step with
 * the lists. OK collects the "ja" entries into ausgewaehlte_zielprojekte and sets Kopieren, while
 * cancelling sets Abbruch, so the caller reads these after the form closes.
 */
using Hausanschlussangebote;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace TelbeNia
{
    public class Form_Angeb_KontakteKopierenZwischenProjekten : System.Windows.Forms.Form
    {
        Daten _quellprojekt;
        /// <summary>
        /// Index of the currently checked source entry. It starts at 0, which matches Load
        /// pre-checking the first source entry.
        /// </summary>
        int merker_gecheckter_quellindex;
        public bool Kopieren;
        private CheckedListBox QuellprojektcheckedListBox1;
        private Button Kopieren_abbruch_button;
        private Button Kopieren_ok_Button;
        private CheckedListBox ZielProjekteCheckedListBox1;
        private Label label5;
        /// <summary>
        /// Wenn auf Abbruch geklickt wird, dann Abbruch = true
        /// </summary>
        public Boolean Abbruch { get; set; }
        /// <summary>
        /// Zielliste der Projekte, für die kopiert werden soll
        /// </summary>
        public Dictionary<int, Daten> _projektliste_eingang { get; set; }
        /// <summary>
        /// Source candidates, filled in the same order as the source list items, so a list index
        /// can be used with ElementAt to find the project.
        /// </summary>
        internal Dictionary<int, Daten> _personenliste_eingang_ohne_leere { get; set; }
        public Dictionary<int, int> auswahlKWs { get; set; }
        public Dictionary<int, int> auswahlPWs { get; set; }
        public Dictionary<string, string> spaltenliste { get; set; }
        /// <summary>
        /// Übergabe des vom Nutzer ausgewählten Quellprojektes
        /// </summary>
        public Daten ausgewaehltes_quellprojekt { get => _quellprojekt; set { _quellprojekt = value; } }
        /// <summary>
        /// Reads and writes the same _quellprojekt field as ausgewaehltes_quellprojekt, so setting
        /// either one changes both.
        /// </summary>
        public Daten quellprojekt
        {
            get { return _quellprojekt; }
            set { _quellprojekt = value; }
        }
        /// <summary>
        /// Übergabe der vom Nutzer ausgewählten Zielobjekte
        /// </summary>
        public List<Daten> ausgewaehlte_zielprojekte { get; set; }
        //-----------
        public Form_Angeb_KontakteKopierenZwischenProjekten(Dictionary<int, Daten> projektliste)
        {
            InitializeComponent();
            foreach (KeyValuePair<int, Daten> item in projektliste)
            {   //Markieren, dass alles als Zielprojekt markiert ist.
                // Every project starts as a target, which matches Load adding every target list
                // entry as checked.
                item.Value.TemporäreDatenablage.Add("MarkiertAlsZielprojekt", "ja");
            }
            // projektliste sortieren
            var projektliste_sorted = projektliste.OrderBy(x => x.Value.Gelesen.projekt.Strasse)
                                                  .ThenBy(x => { int nummer; return int.TryParse(System.Text.RegularExpressions.Regex.Replace(x.Value.Gelesen.projekt.HNr ?? "", @"\D", ""), out nummer) ? nummer : 0; }) //Zahlenteil
                                                  .ThenBy(x => System.Text.RegularExpressions.Regex.Replace(x.Value.Gelesen.projekt.HNr ?? "", @"\d", "")); //Buchstabenteil          

            // The dictionary is rebuilt in sorted order because the target handler maps a list
            // index back to a project with ElementAt, which relies on enumeration following
            // insertion order.
            _projektliste_eingang = new Dictionary<int, Daten>();
            foreach (var item in projektliste_sorted)
            {
                _projektliste_eingang.Add(item.Key, item.Value);
            }
        }
        private void Form_LORBEVEL_Angeb_KontakteKopierenProjekte_Load(object sender, EventArgs e)
        {
            UseWaitCursor = false;
            ausgewaehlte_zielprojekte = new List<Daten>();

            ListViewItem item, itemClb;
            string projekt_infos;

            Dictionary<int, ListViewItem> itemDic = new Dictionary<int, ListViewItem>();    //Quellprojektlistbox wird hier verwendet.

            _personenliste_eingang_ohne_leere = new Dictionary<int, Daten>();

            //Auswahllistbox 1 zum Ziel: Projekte, die dann gefüllt werden sollen.
            foreach (KeyValuePair<int, Daten> quell_item in _projektliste_eingang)
            {
                itemClb = new ListViewItem();
                // The contact summary is cached per project, because the source list built below
                // reads it back by key.
                string projekt_personenliste = holeQuellPersonenUndEigenschaften(quell_item.Value);
                quell_item.Value.TemporäreDatenablage.Add("QuellpersonenUndEigenschaften", projekt_personenliste);
                // The details turn each " / " separator into a line break plus two spaces, so "A
                // (S,B) / C (K)" becomes "A (S,B)\r\n  C (K)". They are empty exactly when all
                // three contacts are empty.
                quell_item.Value.TemporäreDatenablage.Add("WarnhinweisKontakteNichtLeer_Details", ("  " + System.Text.RegularExpressions.Regex.Replace(projekt_personenliste, @" \/ ", "\r\n  ")).Trim());
                // A leading ", " is removed from the one-line name and address before the offer
                // number is appended.
                projekt_infos = System.Text.RegularExpressions.Regex.Replace(quell_item.Value.Gelesen.projekt.NameAdrIn1Zeile(), @"^, ", "") + " " + quell_item.Value.Gelesen.projekt.Angebotsnummer + ": ";
                projekt_infos = (projekt_infos + " " + erstelleWarnhinweisFallsKontakteNichtLeer(quell_item.Value)).Trim();
                itemClb.Tag = projekt_infos;
                // Items are added in _projektliste_eingang order and checked, consistent with the
                // "ja" mark set in the constructor.
                ZielProjekteCheckedListBox1.Items.Add(itemClb.Tag, true);  //als Text ausgegeben
            }
            //Bauher als Quelle auswählbar
            var bauherren_sorted = _projektliste_eingang.OrderBy(x => x.Value.Gelesen.kontakte.Bauherr.Nachname1).ThenBy(x => x.Value.Gelesen.kontakte.Bauherr.Nachname2);
            int i = 0;
            foreach (var bauherr in bauherren_sorted)
            {
                // Projects whose contacts are all empty are left out of the source list.
                if (bauherr.Value.TemporäreDatenablage["WarnhinweisKontakteNichtLeer_Details"] != "")
                {
                    _personenliste_eingang_ohne_leere.Add(bauherr.Key, bauherr.Value);
                    item = new ListViewItem();
                    item.Tag = bauherr.Value.TemporäreDatenablage["QuellpersonenUndEigenschaften"] + " aus Angebot " + bauherr.Value.Gelesen.projekt.Angebotsnummer;
                    itemDic.Add(bauherr.Value.Gelesen.projekt.Id, item);
                    // Only the first added entry is pre-checked. After it, i is set to a non-zero
                    // value, so every later entry goes in unchecked.
                    if (i == 0) //erster
                    { //Erster soll schon vorgeben sein
                        QuellprojektcheckedListBox1.Items.Add(item.Tag, true);  //als Text ausgegeben
                    }
                    else
                    {
                        QuellprojektcheckedListBox1.Items.Add(item.Tag, false);  //als Text ausgegeben
                    }
                    i = 99;
                }
            }
            this.Activate();
        }
        /// <summary>
        /// Joins the non-empty contacts in the fixed order S, B, K. If a contact's text already
        /// appears, its letter is merged into that entry: a Schriftverkehr and Bauherr with the
        /// same text give "X (S,B)" instead of two entries.
        /// </summary>
        private string holeQuellPersonenUndEigenschaften(Daten datensatz)
        {
            string quell_auswahlwert_temp = "";
            quell_auswahlwert_temp = QuellPersonprüfeundergänze(datensatz.Gelesen.kontakte.Schriftverkehr, "S", quell_auswahlwert_temp);
            quell_auswahlwert_temp = QuellPersonprüfeundergänze(datensatz.Gelesen.kontakte.Bauherr, "B", quell_auswahlwert_temp);
            quell_auswahlwert_temp = QuellPersonprüfeundergänze(datensatz.Gelesen.kontakte.Kostentraeger, "K", quell_auswahlwert_temp);
            return quell_auswahlwert_temp;
        }
        /// <summary>
        /// Returns the warning text if any contact is non-empty and "" otherwise. The letter list
        /// built on the way only decides which of the two is returned.
        /// </summary>
        private string erstelleWarnhinweisFallsKontakteNichtLeer(Daten datensatz)
        {
            string reihenfolge_der_zuordnungen_ist_wichtig_bitte_nicht_ändern = "";
            if (!datensatz.Gelesen.kontakte.Schriftverkehr.IstDerDatensatzLeer())
            {// Schriftverkehrsdaten S sind nicht leer
                reihenfolge_der_zuordnungen_ist_wichtig_bitte_nicht_ändern = "S";
            }
            if (!datensatz.Gelesen.kontakte.Bauherr.IstDerDatensatzLeer())
            {// Bauhrdaten B sind nicht leer
                reihenfolge_der_zuordnungen_ist_wichtig_bitte_nicht_ändern += ", B";
            }
            if (!datensatz.Gelesen.kontakte.Kostentraeger.IstDerDatensatzLeer())
            {// Kostenträgerdaten K sind nicht leer
                reihenfolge_der_zuordnungen_ist_wichtig_bitte_nicht_ändern += ", K";
            }
            if (reihenfolge_der_zuordnungen_ist_wichtig_bitte_nicht_ändern.Trim() != "")
            {
                reihenfolge_der_zuordnungen_ist_wichtig_bitte_nicht_ändern = "Achtung! Kontakte sind nicht leer!";
            }
            return reihenfolge_der_zuordnungen_ist_wichtig_bitte_nicht_ändern;
        }
        private string QuellPersonprüfeundergänze(Hausanschlussangebote.Adresse_Angebote_neu person, string person_funktion_S_oder_B_oder_K, string quell_auswahlwert_temp)
        {
            string quell_auswahlwert = "";
            if (!person.IstDerDatensatzLeer())
            {
                // When NVL of Nachname1 is empty, the company form of the address is used instead
                // of the name form.
                if (SYVELIO.Allgemein.NVL(person.Nachname1) == "")   //Hat keinen Nachname1
                {
                    quell_auswahlwert = person.FirmaAdrIn1Zeile();
                }
                else
                {
                    quell_auswahlwert = person.NameAdrIn1Zeile();
                }
                //Die PLZ wird entfernt
                quell_auswahlwert = System.Text.RegularExpressions.Regex.Replace(quell_auswahlwert, @"(\d{5} )", "");
                //
                if (quell_auswahlwert_temp == "")
                {
                    quell_auswahlwert_temp = quell_auswahlwert + " (" + person_funktion_S_oder_B_oder_K + ")";
                }
                else
                {
                    //schauen ob name vorkommt und falls ja, dann String zusammenimprovisieren
                    if (quell_auswahlwert_temp.Contains(quell_auswahlwert))
                    {
                        quell_auswahlwert_temp = System.Text.RegularExpressions.Regex.Replace(quell_auswahlwert_temp, quell_auswahlwert + @" \((.*?)\)", quell_auswahlwert + @" ($1," + person_funktion_S_oder_B_oder_K + ")");
                    }
                    else
                    {
                        quell_auswahlwert_temp = quell_auswahlwert_temp + " / " + quell_auswahlwert + " (" + person_funktion_S_oder_B_oder_K + ")";
                    }
                }
            }
            return quell_auswahlwert_temp;
        }

        /// <summary>
        /// Makes the checked list behave as a single choice. Unchecking the previous entry raises
        /// this handler again for that entry, which sets ausgewaehltes_quellprojekt to null. For
        /// that reason the new project is assigned only after the uncheck call. Unchecking the
        /// current entry leaves no source selected.
        /// </summary>
        private void QuellprojektcheckedListBox_ItemCheck_1(object sender, ItemCheckEventArgs e)
        {
            if (e.NewValue == CheckState.Checked)
            {
                QuellprojektcheckedListBox1.SetItemChecked(merker_gecheckter_quellindex, false);
                QuellprojektcheckedListBox1.SetSelected(merker_gecheckter_quellindex, false);
                QuellprojektcheckedListBox1.SetSelected(e.Index, true);
                // The list index maps into _personenliste_eingang_ohne_leere, which was filled in
                // the same order as the list items.
                ausgewaehltes_quellprojekt = _personenliste_eingang_ohne_leere.ElementAt(e.Index).Value;
                merker_gecheckter_quellindex = e.Index;

            }
            else
            {
                QuellprojektcheckedListBox1.SetSelected(e.Index, false);
                ausgewaehltes_quellprojekt = null;
            }
            this.UseWaitCursor = false;
            this.Activate();
        }
        private void ZielProjektecheckedListBox_ItemCheck_1(object sender, ItemCheckEventArgs e)
        {
            // ItemCheck fires before the check state changes, so this console listing shows the
            // marks as they were before the click.
            foreach (var item in _projektliste_eingang.Values)
            {
                Console.WriteLine(item.Gelesen.projekt.NameAdrIn1Zeile() + " " + item.TemporäreDatenablage["MarkiertAlsZielprojekt"]);
            }
            UseWaitCursor = false;
            if (e.NewValue == CheckState.Checked)
            {
                ZielProjekteCheckedListBox1.SetSelected(e.Index, true);
                // The list index maps into _projektliste_eingang by position. This needs the list
                // items and the dictionary to stay in the same order.
                _projektliste_eingang.ElementAt(e.Index).Value.TemporäreDatenablage["MarkiertAlsZielprojekt"] = "ja";
            }
            else
            {
                ZielProjekteCheckedListBox1.SetSelected(e.Index, false);
                _projektliste_eingang.ElementAt(e.Index).Value.TemporäreDatenablage["MarkiertAlsZielprojekt"] = "nein";
            }
            this.Activate();
        }
        /// <summary>
        /// This is also the AcceptButton, so Enter triggers it. The list it appends to is created
        /// in Load.
        /// </summary>
        private void OK_Knopf_Click(object sender, EventArgs e)
        {   //Es sollen die derzeit markierten Zielprojekte zurückgegeben werden.
            UseWaitCursor = false;
            foreach (var item in _projektliste_eingang.Values)
            {
                if (item.TemporäreDatenablage["MarkiertAlsZielprojekt"] == "ja")
                {
                    ausgewaehlte_zielprojekte.Add(item);
                    Console.WriteLine(item.Gelesen.projekt.NameAdrIn1Zeile().Replace(", ", "") + " hat Bauher " + item.Gelesen.kontakte.Bauherr.NameAdrIn1Zeile().Replace(", ", ""));
                }
            }
            // Kopieren tells the caller to copy contacts from ausgewaehltes_quellprojekt to
            // ausgewaehlte_zielprojekte.
            Kopieren = true;
            Close();
        }
        private void Abbruch_Knopf_Click(object sender, EventArgs e)
        {
            UseWaitCursor = false;
            // This is also the CancelButton and has DialogResult.Cancel, so Escape leads here as
            // well.
            Abbruch = true;
            Close();
        }
        /// <summary>
        /// Both lists use CheckOnClick, so a single click fires their ItemCheck handlers. The form,
        /// the header picture and the frame picture all forward MouseDown and MouseMove to the drag
        /// handlers, because the form has no title bar.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_Angeb_KontakteKopierenZwischenProjekten));
            this.Kopieren_abbruch_button = new System.Windows.Forms.Button();
            this.Kopieren_ok_Button = new System.Windows.Forms.Button();
            this.ZielProjekteCheckedListBox1 = new System.Windows.Forms.CheckedListBox();
            this.label5 = new System.Windows.Forms.Label();
            this.QuellprojektcheckedListBox1 = new System.Windows.Forms.CheckedListBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.pictureBox5 = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // Kopieren_abbruch_button
            // 
            this.Kopieren_abbruch_button.BackColor = System.Drawing.Color.Azure;
            this.Kopieren_abbruch_button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Kopieren_abbruch_button.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
            this.Kopieren_abbruch_button.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Kopieren_abbruch_button.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.Kopieren_abbruch_button.ForeColor = System.Drawing.SystemColors.WindowFrame;
            this.Kopieren_abbruch_button.Location = new System.Drawing.Point(423, 537);
            this.Kopieren_abbruch_button.Margin = new System.Windows.Forms.Padding(0);
            this.Kopieren_abbruch_button.Name = "Kopieren_abbruch_button";
            this.Kopieren_abbruch_button.Size = new System.Drawing.Size(200, 56);
            this.Kopieren_abbruch_button.TabIndex = 21;
            this.Kopieren_abbruch_button.Text = "Abbrechen";
            this.Kopieren_abbruch_button.UseVisualStyleBackColor = false;
            this.Kopieren_abbruch_button.Click += new System.EventHandler(this.Abbruch_Knopf_Click);
            // 
            // Kopieren_ok_Button
            // 
            this.Kopieren_ok_Button.BackColor = System.Drawing.Color.Azure;
            this.Kopieren_ok_Button.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.Kopieren_ok_Button.ForeColor = System.Drawing.SystemColors.WindowFrame;
            this.Kopieren_ok_Button.Location = new System.Drawing.Point(68, 537);
            this.Kopieren_ok_Button.Name = "Kopieren_ok_Button";
            this.Kopieren_ok_Button.Size = new System.Drawing.Size(200, 56);
            this.Kopieren_ok_Button.TabIndex = 20;
            this.Kopieren_ok_Button.Text = "Kontakte kopieren";
            this.Kopieren_ok_Button.UseVisualStyleBackColor = false;
            this.Kopieren_ok_Button.Click += new System.EventHandler(this.OK_Knopf_Click);
            // 
            // ZielProjekteCheckedListBox1
            // 
            this.ZielProjekteCheckedListBox1.BackColor = System.Drawing.Color.Azure;
            this.ZielProjekteCheckedListBox1.CheckOnClick = true;
            this.ZielProjekteCheckedListBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.ZielProjekteCheckedListBox1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.ZielProjekteCheckedListBox1.FormattingEnabled = true;
            this.ZielProjekteCheckedListBox1.Location = new System.Drawing.Point(12, 348);
            this.ZielProjekteCheckedListBox1.Name = "ZielProjekteCheckedListBox1";
            this.ZielProjekteCheckedListBox1.Size = new System.Drawing.Size(699, 166);
            this.ZielProjekteCheckedListBox1.TabIndex = 27;
            this.ZielProjekteCheckedListBox1.Tag = "";
            this.ZielProjekteCheckedListBox1.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.ZielProjektecheckedListBox_ItemCheck_1);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.BackColor = System.Drawing.Color.Azure;
            this.label5.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.label5.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.label5.Location = new System.Drawing.Point(8, 321);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(200, 20);
            this.label5.TabIndex = 52;
            this.label5.Text = "Übernehme für Projekte";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // QuellprojektcheckedListBox1
            // 
            this.QuellprojektcheckedListBox1.BackColor = System.Drawing.Color.Azure;
            this.QuellprojektcheckedListBox1.CheckOnClick = true;
            this.QuellprojektcheckedListBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.QuellprojektcheckedListBox1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.QuellprojektcheckedListBox1.FormattingEnabled = true;
            this.QuellprojektcheckedListBox1.Location = new System.Drawing.Point(12, 144);
            this.QuellprojektcheckedListBox1.Name = "QuellprojektcheckedListBox1";
            this.QuellprojektcheckedListBox1.Size = new System.Drawing.Size(699, 166);
            this.QuellprojektcheckedListBox1.TabIndex = 53;
            this.QuellprojektcheckedListBox1.Tag = "";
            this.QuellprojektcheckedListBox1.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.QuellprojektcheckedListBox_ItemCheck_1);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.BackColor = System.Drawing.Color.Azure;
            this.label6.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.label6.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.label6.ForeColor = System.Drawing.SystemColors.WindowFrame;
            this.label6.Location = new System.Drawing.Point(8, 120);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(153, 20);
            this.label6.TabIndex = 56;
            this.label6.Text = "Auswahl Kontakte";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.BackColor = System.Drawing.Color.DeepSkyBlue;
            this.label10.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.label10.Font = new System.Drawing.Font("Tahoma", 26F, System.Drawing.FontStyle.Bold);
            this.label10.ForeColor = System.Drawing.SystemColors.Control;
            this.label10.Location = new System.Drawing.Point(201, 27);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(344, 42);
            this.label10.TabIndex = 68;
            this.label10.Text = "Kontakte kopieren";
            this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pictureBox5
            // 
            this.pictureBox5.BackColor = System.Drawing.Color.DeepSkyBlue;
            this.pictureBox5.Location = new System.Drawing.Point(1, 1);
            this.pictureBox5.Name = "pictureBox5";
            this.pictureBox5.Size = new System.Drawing.Size(721, 98);
            this.pictureBox5.TabIndex = 67;
            this.pictureBox5.TabStop = false;
            this.pictureBox5.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Form_Angeb_KontakteKopierenZwischenProjekten_MouseDown);
            this.pictureBox5.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Form_Angeb_KontakteKopierenZwischenProjekten_MouseMove);
            // 
            // pictureBox1
            // 
            this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(723, 612);
            this.pictureBox1.TabIndex = 69;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Form_Angeb_KontakteKopierenZwischenProjekten_MouseDown);
            this.pictureBox1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Form_Angeb_KontakteKopierenZwischenProjekten_MouseMove);
            // 
            // Form_Angeb_KontakteKopierenZwischenProjekten
            // 
            this.AcceptButton = this.Kopieren_ok_Button;
            this.BackColor = System.Drawing.Color.Azure;
            this.CancelButton = this.Kopieren_abbruch_button;
            this.ClientSize = new System.Drawing.Size(723, 612);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.Kopieren_ok_Button);
            this.Controls.Add(this.Kopieren_abbruch_button);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.QuellprojektcheckedListBox1);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.ZielProjekteCheckedListBox1);
            this.Controls.Add(this.pictureBox5);
            this.Controls.Add(this.pictureBox1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ForeColor = System.Drawing.SystemColors.Control;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Form_Angeb_KontakteKopierenZwischenProjekten";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.Form_LORBEVEL_Angeb_KontakteKopierenProjekte_Load);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Form_Angeb_KontakteKopierenZwischenProjekten_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Form_Angeb_KontakteKopierenZwischenProjekten_MouseMove);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        //--Bewegen ohne Titelleiste
        private Point mouse_offset;
        private IContainer components;
        private Label label6;
        private Label label10;
        private PictureBox pictureBox5;
        private PictureBox pictureBox1;
        //--

        private void Form_Angeb_KontakteKopierenZwischenProjekten_MouseDown(object sender, MouseEventArgs e)
        {
            // Stores the negative of the press position inside the clicked control, so the same
            // point stays under the cursor while dragging.
            mouse_offset = new Point(-e.X, -e.Y);
        }

        private void Form_Angeb_KontakteKopierenZwischenProjekten_MouseMove(object sender, MouseEventArgs e)
        {
            // Example: a press at (30,10) stores (-30,-10). With the cursor at screen (500,300),
            // the form moves to (470,290).
            if (e.Button == MouseButtons.Left)
            {
                Point mousePos = Control.MousePosition;
                mousePos.Offset(mouse_offset.X, mouse_offset.Y);
                Location = mousePos;
            }
        }
        //--
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only when it was created, and the base class then releases
            // the controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
