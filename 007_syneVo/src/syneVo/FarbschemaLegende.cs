/*
 * Builds and shows a separate, fixed-size legend window for the color schemas currently applied in
 * the main form. LegendeAufbauen takes the applied schemas from the main form and moves those
 * whose path is "Standard" aside with StandardListe. It orders the rest with SortierteListe,
 * measures all texts with hidden labels, and then lays out GroupBoxes on a panel, one per schema
 * or per run of adjacent schemas sharing an id. Each row shows a value or range, a marker and a
 * read-only text box painted in the entry's color. HoleFarbschema on the main form loads a
 * schema's entries into its m_Schema, which the code reads right after each call. The window
 * position is read from and written to the customer database through DiensteAllgemein.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace syneVo
{
    /// <summary>
    /// Prozeduren zur Anzeige der Farbschema-Legende für alle angewandten Farbschemata
    /// </summary>
    public class FarbschemaLegende
    {
        /// <summary>
        /// Main form that supplies the applied and all-schema lists, HoleFarbschema with its
        /// m_Schema result, and the database parameter for the window position. Every step of
        /// LegendeAufbauen reads through it, so it must be set first.
        /// </summary>
        public FormHaupt m_FormHaupt;
        /// <summary>
        /// The legend window. It is null until LegendeAufbauen creates it and null again after
        /// LegendeAbbauen. Each LegendeAufbauen call creates a new form and overwrites this
        /// reference.
        /// </summary>
        private Form m_frmLegende = null;
        //Konstruktor
        public FarbschemaLegende(FormHaupt frmHaupt)
        {
            // Assigned before building because LegendeAufbauen reads everything through
            // m_FormHaupt. The boolean result is ignored here, so if either schema list is null
            // the object exists but no window is shown.
            m_FormHaupt = frmHaupt;
            LegendeAufbauen();
        }

        //Funktionen
        public bool LegendeAufbauen()
        {
            // A missing list returns false before any window is created. An empty list still
            // builds a window.
            if (m_FormHaupt.m_AngewandteSchemata == null)
            {
                return false;
            }
            if (m_FormHaupt.m_AlleSchemata == null)
            {
                return false;
            }
            int MaxBreite = 600;    //Maximale Breite des ClientArea
            int MaxHoehe = 800;     //Maxmimale Höhe des ClientArea
            int MaxBreiteStandard = 400;    //Maximale Breite eines Wertelabels
            int BreiteFarbbox = 80; //Breite des Farbboxkästchens im Farbschema
            int Abstand_A = 20;     //Abstand X des GroupBox zum Rand
            int Abstand_B = 20;     //Abstand Y des GroupBox oben zum Bedingungslabel
            int Abstand_F = 5;      //Abstand Y der einzelnen Zeilen und GroupBoxen
            int Abstand_E = 20;     //Zusätzliche Breite des GroupBox bei zu breiter Überschrift
            // The three column widths start at small minimums and only grow to the widest measured
            // text. breiteBED and breiteExA are additionally capped at MaxBreiteStandard further
            // down.
            int breiteExB = 20; 	//Längste Breite des Grenzmarkers
            int breiteBED = 10;   	//Längste Breite des Wertelabels
            int breiteExA = 10; 	//Längste Breite des Wertelabels bei unterer und oberer Grenze
            int Abstand_X = Abstand_A;  //x-Koord des GroupBox
            int Abstand_Y = Abstand_B;  //y-Koord des GroupBox
            int Breite = Abstand_A;  //x-Koord innerhalb des GroupBox
            int Hoehe = Abstand_B;   //y-Koord innerhalb des GroupBox
            int hoeheGB = 0;        //Höhe des GroupBox
            int breiteGB = 0;       //Breite des GroupBox
            // These two end up as the window's client size. hoeheCA is recomputed after each
            // placed group as that group's bottom plus Abstand_B.
            int hoeheCA = 0;        //Höhen-Anforderung für CA
            int breiteCA = 0; 	    //Breite-Anforderung für CA
            int breiteInhalt = 10;  //Breite-Anforderung für den Inhalt eines GroupBox
            int breiteTitel = 10;   //Breite-Anforderung für den Fenstertitel

            //Definition und Einstellung der LegendenForms
            m_frmLegende = new Form
            {
                Name = "FormFarbschemaLegende",
                Icon = Properties.Resources.FarbschemaLegende16x16,
                MaximizeBox = false,
                StartPosition = FormStartPosition.CenterScreen,
                //Standardposition, wenn nichts anderes in Kunden.mdb
                FormBorderStyle = FormBorderStyle.FixedSingle,
                Text = ""
            };
            // Registered before Show so that closing the window in any way saves its position.
            m_frmLegende.FormClosing += FormFarbschemaLegende_FormClosing;
            // The form is shown while still empty. The stored position is applied next, and the
            // panel and ClientSize are set only at the end of the method.
            m_frmLegende.Show();
            Label lblTest;
            // panelCA will hold every GroupBox and also serves as a temporary parent for the
            // measuring labels. It is added to the form only after all layout is done.
            Panel panelCA = new Panel();
            //Lade die Position aus Kunden.mdb herunter
            DiensteAllgemein.FormPositionLesen(m_frmLegende, m_FormHaupt.m_DBParaKunde);

            bool BoolOben = false;      //Ob es im LegendenFeld einen ExponatenWert_Oben Eintrag gibt
            bool BoolText = false;      //Ob es im LegendenFeld einen Text Eintrag gibt
            // This local is never changed in this method, so adjacent schemas with the same id are
            // always considered for joining into one box.
            bool BoolEinschluss = true;     //Ob Felder desselben Schemas in einer Box zusammengefasst werden
            // Once set, this flag stays set for the rest of the build. Every non-standard GroupBox
            // laid out afterwards is then widened by Abstand_E.
            bool BoolEinzeiler = false; 	//Ob eine zusammengefasste Überschrift zu breit wurde

            // Follows the order of the applied-schema list. Each applied path adds every schema
            // with an equal m_Pfad, so a path matching several entries adds each of them, and an
            // unmatched path adds nothing.
            List<FarbschemaInfo> Schemata = new List<FarbschemaInfo>();
            foreach (FarbschemaBaumInfo SchemaBaum in m_FormHaupt.m_AngewandteSchemata)
            {
                foreach (FarbschemaInfo Schema in m_FormHaupt.m_AlleSchemata)
                {
                    if (Schema.m_Pfad == SchemaBaum.m_Pfad)
                    {
                        Schemata.Add(Schema);
                    }
                }
            }

            // StandardListe moves the entries whose path is "Standard" into this list, keeping
            // their order, and replaces Schemata with the remaining entries.
            List<FarbschemaInfo> StandardSchemata = new List<FarbschemaInfo>();
            StandardListe(ref Schemata, ref StandardSchemata);

            // Only the non-standard schemas are reordered. Standard schemas keep the order in
            // which they were applied.
            Schemata = SortierteListe(Schemata);

            // First measuring pass. Standard schemas contribute only their table title, to the
            // window-title width, and their field group text, to the content width. Their color
            // rows are not measured here.
            foreach (FarbschemaInfo Schema in StandardSchemata)
            {
                // A hidden AutoSize label acts as a ruler: once Text is set, its Width is the
                // width of that text.
                lblTest = new Label
                {
                    Location = new Point(0, 0),
                    Visible = false,
                    AutoSize = true
                };
                panelCA.Controls.Add(lblTest);

                lblTest.Text = Schema.m_TabellenTitel;
                if (lblTest.Width > breiteTitel)
                {
                    breiteTitel = lblTest.Width;
                }

                // The ruler is detached again so that it never appears in the legend.
                panelCA.Controls.Remove(lblTest);

                lblTest = new Label
                {
                    Location = new Point(0, 0),
                    Visible = false,
                    AutoSize = true
                };
                panelCA.Controls.Add(lblTest);

                lblTest.Text = Schema.m_FeldGruppe;
                if (lblTest.Width > breiteInhalt)
                {
                    breiteInhalt = lblTest.Width;
                }

                panelCA.Controls.Remove(lblTest);
            }

            // Second measuring pass over the non-standard schemas: table title, field alias, then
            // the value and marker columns of each loaded entry.
            foreach (FarbschemaInfo Schema in Schemata)
            {
                // The flags are reset for each schema, so each schema chooses its column layout on
                // its own. The measured widths keep accumulating across all schemas.
                BoolText = false;
                BoolOben = false;
                lblTest = new Label
                {
                    Location = new Point(0, 0),
                    Visible = false,
                    AutoSize = true
                };
                panelCA.Controls.Add(lblTest);

                lblTest.Text = Schema.m_TabellenTitel;
                if (lblTest.Width > breiteTitel)
                {
                    breiteTitel = lblTest.Width;
                }

                panelCA.Controls.Remove(lblTest);

                lblTest = new Label
                {
                    Location = new Point(0, 0),
                    Visible = false,
                    AutoSize = true
                };
                panelCA.Controls.Add(lblTest);

                lblTest.Text = Schema.m_FeldAlias;
                if (lblTest.Width > breiteInhalt)
                {
                    breiteInhalt = lblTest.Width;
                }

                panelCA.Controls.Remove(lblTest);

                // On success m_FormHaupt.m_Schema holds this schema's entries. On failure the
                // schema contributes only its title and alias widths.
                if (m_FormHaupt.HoleFarbschema(Schema))
                {
                    foreach (FarbschemaEintrag Eintrag in m_FormHaupt.m_Schema)
                    {
                        // BoolOben means a non-Text entry has an upper bound. BoolText means there
                        // is a Text entry or a non-Text entry with a lower bound. When both are
                        // true, values are measured into breiteExA for the two-value row;
                        // otherwise they go into breiteBED.
                        if (Eintrag.m_WertArt != "Text" && !string.IsNullOrWhiteSpace(Eintrag.m_WertOben.Trim()))
                        {
                            BoolOben = true;
                        }
                        if (Eintrag.m_WertArt == "Text")
                        {
                            BoolText = true;
                        }
                        if (Eintrag.m_WertArt != "Text" && !string.IsNullOrWhiteSpace(Eintrag.m_WertUnten.Trim()))
                        {
                            BoolText = true;
                        }
                    }

                    foreach (FarbschemaEintrag Eintrag in m_FormHaupt.m_Schema)
                    {
                        lblTest = new Label
                        {
                            Location = new Point(0, 0),
                            Visible = false,
                            AutoSize = true
                        };
                        panelCA.Controls.Add(lblTest);

                        // Both bounds of an entry go into the same column. For example, bounds
                        // measuring 30 and 450 leave the column at 400 because of the cap.
                        lblTest.Text = Eintrag.m_WertOben.Trim();
                        if (BoolText & BoolOben)
                        {
                            if (lblTest.Width > breiteExA)
                            {
                                breiteExA = lblTest.Width;
                            }
                            if (breiteExA > MaxBreiteStandard)
                            {
                                breiteExA = MaxBreiteStandard;
                            }
                        }
                        else
                        {
                            if (lblTest.Width > breiteBED)
                            {
                                breiteBED = lblTest.Width;
                            }
                            if (breiteBED > MaxBreiteStandard)
                            {
                                breiteBED = MaxBreiteStandard;
                            }
                        }

                        lblTest.Text = Eintrag.m_WertUnten.Trim();
                        if (BoolText & BoolOben)
                        {
                            if (lblTest.Width > breiteExA)
                            {
                                breiteExA = lblTest.Width;
                            }
                            if (breiteExA > MaxBreiteStandard)
                            {
                                breiteExA = MaxBreiteStandard;
                            }
                        }
                        else
                        {
                            if (lblTest.Width > breiteBED)
                            {
                                breiteBED = lblTest.Width;
                            }
                            if (breiteBED > MaxBreiteStandard)
                            {
                                breiteBED = MaxBreiteStandard;
                            }
                        }

                        // The marker column grows to the width of whichever text this entry's
                        // inclusion flags select, "<=" or "<". The lower bound is measured first,
                        // then the upper.
                        if (Eintrag.m_WertUntenEinschliessen)
                        {
                            lblTest.Text = "<=";
                        }
                        else
                        {
                            lblTest.Text = "<";
                        }
                        if (lblTest.Width > breiteExB)
                        {
                            breiteExB = lblTest.Width;
                        }
                        if (Eintrag.m_WertObenEinschliessen)
                        {
                            lblTest.Text = "<=";
                        }
                        else
                        {
                            lblTest.Text = "<";
                        }
                        if (lblTest.Width > breiteExB)
                        {
                            breiteExB = lblTest.Width;
                        }

                        panelCA.Controls.Remove(lblTest);

                        // Content width needed for one row. Two-value layout: two margins, two
                        // value columns, two marker columns and the color box. For example, ExA 50
                        // and ExB 20 give 40+100+40+80 = 260. Otherwise one value and one marker
                        // column are counted.
                        if (BoolText & BoolOben)
                        {
                            if (breiteInhalt < 2 * Abstand_A + 2 * breiteExA + 2 * breiteExB + BreiteFarbbox)
                            {
                                breiteInhalt = 2 * Abstand_A + 2 * breiteExA + 2 * breiteExB + BreiteFarbbox;
                            }
                        }
                        else
                        {
                            if (breiteInhalt < 2 * Abstand_A + breiteBED + breiteExB + BreiteFarbbox)
                            {
                                breiteInhalt = 2 * Abstand_A + breiteBED + breiteExB + BreiteFarbbox;
                            }
                        }
                    }
                }
            }

            //Breite der zusammengefassten Feldgruppenüberschriften ermitteln,
            //sofern die maximale Breite dafür ausreicht
            if (BoolEinschluss)
            {
                // Joined header for a run of adjacent schemas with equal trimmed SchemaId. For
                // example, aliases "X" and "Y" become "X | Y". It raises breiteInhalt while it
                // stays under MaxBreite minus both margins, 560 pixels.
                string FeldGruppe = "";
                for (int f = 0; f < Schemata.Count; f++)
                {
                    if (f == 0)
                    {
                        FeldGruppe = Schemata[f].m_FeldAlias;
                    }
                    else
                    {
                        if (Schemata[f].m_SchemaId.Trim() == Schemata[f - 1].m_SchemaId.Trim())
                        {
                            FeldGruppe = FeldGruppe + " | " + Schemata[f].m_FeldAlias;
                            lblTest = new Label
                            {
                                Location = new Point(0, 0),
                                Visible = false,
                                AutoSize = true
                            };
                            panelCA.Controls.Add(lblTest);

                            lblTest.Text = FeldGruppe;
                            if (lblTest.Width < MaxBreite - (2 * Abstand_A))
                            {
                                if (lblTest.Width > breiteInhalt)
                                {
                                    breiteInhalt = lblTest.Width;
                                }
                            }
                            else
                            {
                                // Too wide to join: the header restarts from the current alias,
                                // and the whole build switches to wider boxes through
                                // BoolEinzeiler.
                                FeldGruppe = Schemata[f].m_FeldAlias;
                                BoolEinzeiler = true;
                            }
                            panelCA.Controls.Remove(lblTest);
                        }
                        else
                        {
                            FeldGruppe = Schemata[f].m_FeldAlias;
                        }
                    }
                }
            }

            //Sicherung der Darstellungsvariablen für eine korrekte Feld zu Feld Darstellung
            var breiteExBGesichert = breiteExB;
            // Base widths are kept here. Each group below widens its own copy to fill
            // breiteInhalt, and restoring from these values stops one group's extra width from
            // carrying into the next.
            var breiteExAGesichert = breiteExA;
            var breiteBEDGesichert = breiteBED;

            //Definieren der Fenstertitelbreite
            breiteTitel += System.Windows.Forms.SystemInformation.MinimumWindowSize.Width + m_frmLegende.Icon.Width + System.Windows.Forms.SystemInformation.CaptionButtonSize.Width + 15;

            // breiteTitel now also counts the window chrome: minimum window width, icon, caption
            // button and 15 pixels. The larger of title width and content-plus-margins wins, and
            // the other is raised to match. For example, title 300 and content 200 make the
            // content 260.
            if (breiteTitel > breiteInhalt + (2 * Abstand_A))
            {
                breiteInhalt = breiteTitel - (2 * Abstand_A);
            }
            else
            {
                breiteTitel = breiteInhalt + (2 * Abstand_A);
            }

            // The group being filled. It is replaced whenever a new group starts, and the
            // non-standard loop below keeps using the same variable.
            GroupBox StandardGroup = new GroupBox();
            // Adjacent standard schemas with equal trimmed SchemaId share one GroupBox. A group is
            // closed and placed when the id changes, for the previous run, or at the last index.
            // Each group gets one row, taken from the first entry of the run's last schema.
            for (int f = 0; f < StandardSchemata.Count; f++)
            {
                //Formatierung des GroupBox
                breiteExB = breiteExBGesichert;
                breiteExA = breiteExAGesichert;
                breiteBED = breiteBEDGesichert;
                // Extra content width is split evenly between the value and marker columns. For
                // example, breiteInhalt 300 against 40+10+20+80 = 150 gives 150 extra, so 75 each.
                // The division is integer division before the cast, so an odd remainder pixel is
                // dropped.
                if (breiteInhalt > (2 * Abstand_A) + breiteBED + breiteExB + BreiteFarbbox)
                {
                    double Zuschlag = (breiteInhalt - ((2 * Abstand_A) + breiteBED + breiteExB + BreiteFarbbox)) / 2;
                    breiteBED += (int)Zuschlag;
                    breiteExB += (int)Zuschlag;
                }

                // The first standard schema sets the window title. The non-standard loop
                // overwrites it if there are non-standard schemas.
                if (f == 0)
                {
                    m_frmLegende.Text = StandardSchemata[f].m_TabellenTitel;
                    StandardGroup = new GroupBox { Text = StandardSchemata[f].m_FeldGruppe, Location = new Point(Abstand_X, Abstand_Y) };
                }
                else if (StandardSchemata[f].m_SchemaId.Trim() != StandardSchemata[f - 1].m_SchemaId.Trim())
                {
                    // The previous run's schema is reloaded because m_Schema holds whatever was
                    // loaded last. If loading fails, this group is never added to the panel and
                    // Abstand_Y does not advance.
                    if (m_FormHaupt.HoleFarbschema(StandardSchemata[f - 1]))
                    {
                        // Only the first entry of the schema is shown for a standard group.
                        FarbschemaEintrag Eintrag = m_FormHaupt.m_Schema[0];
                        Breite = Abstand_A;
                        Hoehe = Abstand_B;

                        Label Exponat = new Label
                        {
                            AutoSize = false,
                            TextAlign = ContentAlignment.MiddleLeft,
                            Text = Eintrag.m_WertUnten.Trim()
                        };

                        // If the lower value is blank, the upper value is shown instead.
                        if (string.IsNullOrWhiteSpace(Exponat.Text))
                        {
                            Exponat.Text = Eintrag.m_WertOben.Trim();
                        }

                        // BoolOben and BoolText here still hold the values the second measuring
                        // pass left for its last schema.
                        if (BoolOben & BoolText)
                        {
                            Exponat.Width = breiteExA;
                        }
                        else
                        {
                            Exponat.Width = breiteBED;
                        }

                        Exponat.Location = new Point(Breite, Hoehe);
                        Breite += Exponat.Width;

                        //Gleichzeichen Bereich
                        Label Marker = new Label
                        {
                            AutoSize = false,
                            TextAlign = ContentAlignment.MiddleCenter,
                            Text = "=",
                            Width = breiteExB,
                            Location = new Point(Breite, Hoehe)
                        };
                        Breite += Marker.Width;

                        //Farbboxkästchen
                        TextBox FarbAnzeige = new TextBox
                        {
                            ReadOnly = true,
                            Width = BreiteFarbbox,
                            BackColor = Eintrag.m_Farbe,
                            Location = new Point(Breite, Hoehe)
                        };
                        // Abstand_A is added after the color box as the right margin of the row.
                        Breite += FarbAnzeige.Width + Abstand_A;

                        // breiteGB is never reset between groups, so it holds the widest group so
                        // far and every later group is at least that wide.
                        if (breiteGB < Breite)
                        {
                            breiteGB = Breite;
                        }

                        StandardGroup.Controls.Add(Exponat);
                        StandardGroup.Controls.Add(Marker);
                        StandardGroup.Controls.Add(FarbAnzeige);

                        Hoehe += FarbAnzeige.Height + Abstand_F;
                        // For example, Hoehe starts at 20 and a 20-pixel box raises it to 45. The
                        // group height is then 45 - 5 + 20 = 60: the rows plus the top offset,
                        // with Abstand_B below the last row instead of the row gap.
                        hoeheGB = Hoehe - Abstand_F + Abstand_B;

                        if (breiteGB < breiteInhalt)
                        {
                            breiteGB = breiteInhalt;
                        }

                        StandardGroup.Width = breiteGB;
                        StandardGroup.Height = hoeheGB;

                        //Position für nächsten GroupBox
                        Abstand_Y = Abstand_Y + StandardGroup.Height + Abstand_F;
                        // The next group starts Abstand_F below this one. hoeheCA becomes this
                        // group's bottom plus Abstand_B as the bottom margin of the window.
                        hoeheCA = Abstand_Y - Abstand_F + Abstand_B;
                        if (breiteCA < breiteGB + (2 * Abstand_A))
                        {
                            breiteCA = breiteGB + (2 * Abstand_A);
                        }

                        //Gruppenbox auf client Area legen
                        panelCA.Controls.Add(StandardGroup);
                    }

                    // The new run's group is created at the updated Abstand_Y. Its contents are
                    // added when the run ends.
                    StandardGroup = new GroupBox { Text = StandardSchemata[f].m_FeldGruppe, Location = new Point(Abstand_X, Abstand_Y) };
                }

                // Closes the current run at the end of the list. When there is only one standard
                // schema, this closes the group created in the f == 0 branch.
                if (f == StandardSchemata.Count - 1)
                {
                    if (m_FormHaupt.HoleFarbschema(StandardSchemata[f]))
                    {
                        FarbschemaEintrag Eintrag = m_FormHaupt.m_Schema[0];
                        Breite = Abstand_A;
                        Hoehe = Abstand_B;

                        Label Exponat = new Label
                        {
                            AutoSize = false,
                            TextAlign = ContentAlignment.MiddleLeft,
                            Text = Eintrag.m_WertUnten.Trim()
                        };

                        if (string.IsNullOrWhiteSpace(Exponat.Text))
                        {
                            Exponat.Text = Eintrag.m_WertOben.Trim();
                        }

                        if (BoolOben & BoolText)
                        {
                            Exponat.Width = breiteExA;
                        }
                        else
                        {
                            Exponat.Width = breiteBED;
                        }

                        Exponat.Location = new Point(Breite, Hoehe);
                        Breite += Exponat.Width;

                        //Gleichzeichen Bereich
                        Label Marker = new Label
                        {
                            AutoSize = false,
                            TextAlign = ContentAlignment.MiddleCenter,
                            Text = "=",
                            Width = breiteExB,
                            Location = new Point(Breite, Hoehe)
                        };
                        Breite += Marker.Width;

                        //Farbboxkästchen
                        TextBox FarbAnzeige = new TextBox
                        {
                            ReadOnly = true,
                            Width = BreiteFarbbox,
                            BackColor = Eintrag.m_Farbe,
                            Location = new Point(Breite, Hoehe)
                        };
                        Breite += FarbAnzeige.Width + Abstand_A;

                        if (breiteGB < Breite)
                        {
                            breiteGB = Breite;
                        }

                        StandardGroup.Controls.Add(Exponat);
                        StandardGroup.Controls.Add(Marker);
                        StandardGroup.Controls.Add(FarbAnzeige);

                        Hoehe += FarbAnzeige.Height + Abstand_F;
                        hoeheGB = Hoehe - Abstand_F + Abstand_B;

                        if (breiteGB < breiteInhalt)
                        {
                            breiteGB = breiteInhalt;
                        }

                        StandardGroup.Width = breiteGB;
                        StandardGroup.Height = hoeheGB;

                        //Position für nächsten GroupBox
                        Abstand_Y = Abstand_Y + StandardGroup.Height + Abstand_F;
                        hoeheCA = Abstand_Y - Abstand_F + Abstand_B;
                        if (breiteCA < breiteGB + (2 * Abstand_A))
                        {
                            breiteCA = breiteGB + (2 * Abstand_A);
                        }

                        //Gruppenbox auf client Area legen
                        panelCA.Controls.Add(StandardGroup);
                    }
                }
            }

            // Layout of the non-standard schemas in sorted order. Each one either opens a new
            // GroupBox with its own rows or joins the current box by extending its header.
            for (int f = 0; f < Schemata.Count; f++)
            {
                //Basis Werte, Schemata->LegendenFeld Abhängig
                BoolText = false;
                BoolOben = false;
                // Set for every schema, so the window ends up titled with the last non-standard
                // schema's table title.
                m_frmLegende.Text = Schemata[f].m_TabellenTitel;

                //Muss eine neue Box erstellt werden?
                Boolean Box = true;
                // A join is tried only for a schema whose trimmed SchemaId equals the previous
                // one. It is measured against the current group text plus " | " plus this alias,
                // using the same 560-pixel limit.
                if ((BoolEinschluss) & (f > 0) && (Schemata[f].m_SchemaId.Trim() == Schemata[f - 1].m_SchemaId.Trim()))
                {
                    lblTest = new Label
                    {
                        Location = new Point(0, 0),
                        Visible = false,
                        AutoSize = true
                    };
                    panelCA.Controls.Add(lblTest);

                    lblTest.Text = StandardGroup.Text + " | " + Schemata[f].m_FeldAlias;
                    if (lblTest.Width < MaxBreite - (2 * Abstand_A))
                    {
                        Box = false;
                        // A wider header raises breiteInhalt only for groups sized after this
                        // point. Groups already placed keep their width.
                        if (lblTest.Width > breiteInhalt)
                        {
                            breiteInhalt = lblTest.Width;
                        }
                    }
                    else
                    {
                        BoolEinzeiler = true;
                    }
                    panelCA.Controls.Remove(lblTest);
                }
                //Neue Box IF ein neues Schema
                if (Box)
                {
                    //Formatierung des GroupBox
                    StandardGroup = new GroupBox { Text = Schemata[f].m_FeldAlias, Location = new Point(Abstand_X, Abstand_Y) };

                    // Rows start at Abstand_B inside the new group. The x cursor is reset per row
                    // below.
                    Hoehe = Abstand_B;
                    if (m_FormHaupt.HoleFarbschema(Schemata[f]))
                    {
                        foreach (FarbschemaEintrag Eintrag in m_FormHaupt.m_Schema)
                        {
                            if (Eintrag.m_WertArt != "Text" && !string.IsNullOrWhiteSpace(Eintrag.m_WertOben.Trim()))
                            {
                                BoolOben = true;
                            }
                            if (Eintrag.m_WertArt == "Text")
                            {
                                BoolText = true;
                            }
                            if (Eintrag.m_WertArt != "Text" && !string.IsNullOrWhiteSpace(Eintrag.m_WertUnten.Trim()))
                            {
                                BoolText = true;
                            }
                        }

                        // The column widths are restored from the saved base values before this
                        // group widens them.
                        breiteExB = breiteExBGesichert;
                        breiteExA = breiteExAGesichert;
                        breiteBED = breiteBEDGesichert;
                        if (BoolText & BoolOben)
                        {
                            // Each of the four columns in the two-value row gets a quarter of the
                            // extra width. For example, breiteInhalt 400 against 40+20+40+80 = 180
                            // gives 220 extra, so 55 each, and the row grows to exactly 400.
                            if (breiteInhalt > (2 * Abstand_A) + (2 * breiteExA) + (2 * breiteExB) + BreiteFarbbox)
                            {
                                double Zuschlag = (breiteInhalt - ((2 * Abstand_A) + (2 * breiteExA) + (2 * breiteExB) + BreiteFarbbox)) / 4;
                                breiteExA += (int)Zuschlag;
                                breiteExB += (int)Zuschlag;
                            }
                        }
                        else
                        {
                            if (breiteInhalt > (2 * Abstand_A) + breiteBED + breiteExB + BreiteFarbbox)
                            {
                                // Single-value row: the extra width is split between the value and
                                // marker columns, as in the standard groups.
                                double Zuschlag = (breiteInhalt - ((2 * Abstand_A) + breiteBED + breiteExB + BreiteFarbbox)) / 2;
                                breiteBED += (int)Zuschlag;
                                breiteExB += (int)Zuschlag;
                            }
                        }


                        foreach (FarbschemaEintrag Eintrag in m_FormHaupt.m_Schema)
                        {
                            //Exponatenwert
                            Breite = Abstand_A;

                            // A Text entry gets a single-value row: the lower value, or the upper
                            // one if the lower is blank, then "=" and the color box.
                            if (Eintrag.m_WertArt == "Text")
                            {
                                Label Exponat = new Label
                                {
                                    AutoSize = false,
                                    TextAlign = ContentAlignment.MiddleLeft,
                                    Text = Eintrag.m_WertUnten.Trim()
                                };

                                if (string.IsNullOrWhiteSpace(Exponat.Text))
                                {
                                    Exponat.Text = Eintrag.m_WertOben.Trim();
                                }

                                if (BoolText & BoolOben)
                                {
                                    Exponat.Width = breiteExA;
                                }
                                else
                                {
                                    Exponat.Width = breiteBED;
                                }

                                Exponat.Location = new Point(Breite, Hoehe);
                                Breite += Exponat.Width;

                                //Gleichzeichen Bereich
                                Label Marker = new Label
                                {
                                    AutoSize = false,
                                    TextAlign = ContentAlignment.MiddleCenter,
                                    Text = "=",
                                    Width = breiteExB,
                                    Location = new Point(Breite, Hoehe)
                                };
                                Breite += Marker.Width;

                                //Farbboxkästchen
                                TextBox FarbAnzeige = new TextBox
                                {
                                    ReadOnly = true,
                                    Width = BreiteFarbbox,
                                    BackColor = Eintrag.m_Farbe,
                                    Location = new Point(Breite, Hoehe)
                                };
                                Breite += FarbAnzeige.Width + Abstand_A;

                                if (breiteGB < Breite)
                                {
                                    breiteGB = Breite;
                                }

                                StandardGroup.Controls.Add(Exponat);
                                StandardGroup.Controls.Add(Marker);
                                StandardGroup.Controls.Add(FarbAnzeige);

                                Hoehe += FarbAnzeige.Height + Abstand_F;
                            }
                            else
                            {
                                // A range entry reads left to right as lower value, lower marker,
                                // color box, upper marker, upper value, for example "10 < [color]
                                // <= 20".
                                Label Exponat_Unten = new Label
                                {
                                    AutoSize = false,
                                    TextAlign = ContentAlignment.MiddleCenter,
                                    Text = Eintrag.m_WertUnten.Trim()
                                };

                                if (BoolText & BoolOben)
                                {
                                    Exponat_Unten.Width = breiteExA;
                                }
                                else
                                {
                                    Exponat_Unten.Width = breiteBED;
                                }

                                Exponat_Unten.Location = new Point(Breite, Hoehe);
                                Breite += Exponat_Unten.Width;

                                //Marker für unten
                                Label grenze = new Label
                                {
                                    AutoSize = false,
                                    TextAlign = ContentAlignment.MiddleCenter,
                                    Width = breiteExB
                                };
                                // A marker gets text only when its bound is present. The column
                                // keeps its width either way, so color boxes stay aligned across
                                // rows.
                                if (!string.IsNullOrWhiteSpace(Eintrag.m_WertUnten.Trim()))
                                {
                                    if (Eintrag.m_WertUntenEinschliessen)
                                    {
                                        grenze.Text = "<=";
                                    }
                                    else
                                    {
                                        grenze.Text = "<";
                                    }
                                }
                                grenze.Location = new Point(Breite, Hoehe);
                                Breite += grenze.Width;

                                //Farbboxkästchen
                                TextBox FarbAnzeige = new TextBox
                                {
                                    ReadOnly = true,
                                    Width = BreiteFarbbox,
                                    BackColor = Eintrag.m_Farbe,
                                    Location = new Point(Breite, Hoehe)
                                };
                                Breite += FarbAnzeige.Width;

                                //Marker für oben
                                Label grenze2 = new Label
                                {
                                    AutoSize = false,
                                    TextAlign = ContentAlignment.MiddleCenter,
                                    Width = breiteExB
                                };
                                if (!string.IsNullOrWhiteSpace(Eintrag.m_WertOben.Trim()))
                                {
                                    if (Eintrag.m_WertObenEinschliessen)
                                    {
                                        grenze2.Text = "<=";
                                    }
                                    else
                                    {
                                        grenze2.Text = "<";
                                    }
                                }
                                grenze2.Location = new Point(Breite, Hoehe);
                                Breite += grenze2.Width;

                                Label Exponat_Oben = new Label
                                {
                                    AutoSize = false,
                                    TextAlign = ContentAlignment.MiddleCenter,
                                    Text = Eintrag.m_WertOben.Trim()
                                };

                                if (BoolText & BoolOben)
                                {
                                    Exponat_Oben.Width = breiteExA;
                                }
                                else
                                {
                                    Exponat_Oben.Width = breiteBED;
                                }

                                Exponat_Oben.Location = new Point(Breite, Hoehe);
                                // Abstand_A after the upper value is the right margin, as in the
                                // other row types.
                                Breite += Exponat_Oben.Width + Abstand_A;

                                if (breiteGB < Breite)
                                {
                                    breiteGB = Breite;
                                }

                                StandardGroup.Controls.Add(Exponat_Unten);
                                StandardGroup.Controls.Add(grenze);
                                StandardGroup.Controls.Add(FarbAnzeige);
                                StandardGroup.Controls.Add(grenze2);
                                StandardGroup.Controls.Add(Exponat_Oben);

                                Hoehe += FarbAnzeige.Height + Abstand_F;
                            }
                        }
                    }
                    // If loading the schema failed, Hoehe is still 20, so the empty group gets a
                    // height of 20 - 5 + 20 = 35.
                    hoeheGB = Hoehe - Abstand_F + Abstand_B;

                    if (breiteGB < breiteInhalt)
                    {
                        breiteGB = breiteInhalt;
                    }

                    // The extra Abstand_E is added only to the box and the client width, not to
                    // breiteGB, so it is not passed on through breiteGB to later groups.
                    StandardGroup.Width = breiteGB + (BoolEinzeiler ? Abstand_E : 0);
                    StandardGroup.Height = hoeheGB;

                    //Position für nächsten GroupBox
                    Abstand_Y = Abstand_Y + StandardGroup.Height + Abstand_F;
                    hoeheCA = Abstand_Y - Abstand_F + Abstand_B;
                    if (breiteCA < breiteGB + (BoolEinzeiler ? Abstand_E : 0) + (2 * Abstand_A))
                    {
                        breiteCA = breiteGB + (BoolEinzeiler ? Abstand_E : 0) + (2 * Abstand_A);
                    }
                    //Gruppenbox auf client Area legen
                    panelCA.Controls.Add(StandardGroup);
                }
                else
                {
                    // A joined schema adds only its alias to the header. Its own entries are not
                    // laid out, so the box shows the rows of the first schema in the run.
                    StandardGroup.Text = StandardGroup.Text + " | " + Schemata[f].m_FeldAlias;
                }
            }

            // The panel gets the full content size before clamping, so the scrolling form can
            // reveal whatever the clamped client area cuts off.
            panelCA.Width = breiteCA;
            panelCA.Height = hoeheCA;
            // The client area is made at least as wide as the title estimate, so the caption is
            // not cut off.
            if (breiteCA < breiteTitel)
            {
                breiteCA = breiteTitel;
            }

            // Wider than 600: the width is clamped and the height grows by a horizontal scroll
            // bar, so the bar does not cover the bottom row.
            if (breiteCA > MaxBreite)
            {
                m_frmLegende.AutoScroll = true;
                breiteCA = MaxBreite;
                hoeheCA = hoeheCA + System.Windows.Forms.SystemInformation.HorizontalScrollBarHeight;
                panelCA.AutoScroll = true;
            }

            // Taller than 800: the height is clamped and the width grows by a vertical scroll bar.
            // After both clamps the width can end up at 600 plus the bar width.
            if (hoeheCA > MaxHoehe)
            {
                m_frmLegende.AutoScroll = true;
                hoeheCA = MaxHoehe;
                breiteCA = breiteCA + System.Windows.Forms.SystemInformation.VerticalScrollBarWidth;
                panelCA.AutoScroll = true;
            }
            m_frmLegende.Controls.Add(panelCA);
            // The client size is set last, after the panel has been added.
            m_frmLegende.ClientSize = new Size(breiteCA, hoeheCA);

            return true;
        }
        /// <summary>
        /// Returns false if no legend window exists.
        /// </summary>
        public bool LegendeAbbauen()
        {
            if (m_frmLegende == null)
            {
                return false;
            }
            // Hide neither closes nor disposes the form, and it does not raise FormClosing, so
            // this path does not store the window position.
            m_frmLegende.Hide();
            m_frmLegende = null;
            return true;
        }
        /// <summary>
        /// Groups adjacent entries with equal SchemaId, orders the groups by their joined alias
        /// text and returns all entries, group by group, as new FarbschemaInfo objects. For
        /// example, ids A, A, B with aliases "X", "Y", "W" give groups "X | Y" and "W", so the
        /// result is W, X, Y.
        /// </summary>
        public List<FarbschemaInfo> SortierteListe(List<FarbschemaInfo> Liste)
        {
            string Gruppe = "";
            List<FarbschemaInfoListe> Gruppen = new List<FarbschemaInfoListe>();
            List<FarbschemaInfo> GruppenEintraege = new List<FarbschemaInfo>();
            // Only adjacent entries form a run. Equal ids that are separated by another id end up
            // in separate groups.
            for (int f = 0; f < Liste.Count; f++)
            {
                if (f > 0)
                {
                    // The ids are compared exactly as stored, without trimming.
                    if (Liste[f].m_SchemaId == Liste[f - 1].m_SchemaId)
                    {
                        GruppenEintraege.Add(Liste[f]);
                    }
                    else
                    {
                        Gruppe = "";
                        for (int f2 = 0; f2 < GruppenEintraege.Count; f2++)
                        {
                            if (f2 == 0)
                            {
                                // The group label uses the field alias, or the field name when the
                                // alias is blank, joined with " | ".
                                Gruppe = !string.IsNullOrWhiteSpace(GruppenEintraege[f2].m_FeldAlias) ? GruppenEintraege[f2].m_FeldAlias : GruppenEintraege[f2].m_FeldName;
                            }
                            else
                            {
                                Gruppe = Gruppe + (!string.IsNullOrWhiteSpace(GruppenEintraege[f2].m_FeldAlias) ? " | " + GruppenEintraege[f2].m_FeldAlias : " | " + GruppenEintraege[f2].m_FeldName);
                            }
                        }

                        var Punkt = new FarbschemaInfoListe
                        {
                            m_Bezeichnung = Gruppe,
                            m_Liste = new List<FarbschemaInfo>()
                        };

                        foreach (FarbschemaInfo Schema in GruppenEintraege)
                        {
                            // Copies are built from the eight fields listed here.
                            FarbschemaInfo Exponat = new FarbschemaInfo
                            {
                                m_Art = Schema.m_Art,
                                m_Beschreibung = Schema.m_Beschreibung,
                                m_FeldAlias = Schema.m_FeldAlias,
                                m_FeldName = Schema.m_FeldName,
                                m_Pfad = Schema.m_Pfad,
                                m_SchemaId = Schema.m_SchemaId,
                                m_TabellenId = Schema.m_TabellenId,
                                m_TabellenTitel = Schema.m_TabellenTitel
                            };
                            Punkt.m_Liste.Add(Exponat);
                        }

                        Gruppen.Add(Punkt);

                        // The entry that ended the previous run starts the next one.
                        GruppenEintraege.Clear();
                        GruppenEintraege.Add(Liste[f]);
                    }
                }
                else
                {
                    GruppenEintraege.Add(Liste[f]);
                }
            }
            // Flushes the last run. An empty input still adds one empty group with label "", so
            // the result is an empty list.
            Gruppe = "";
            for (int f2 = 0; f2 < GruppenEintraege.Count; f2++)
            {
                if (f2 == 0)
                {
                    Gruppe = !string.IsNullOrWhiteSpace(GruppenEintraege[f2].m_FeldAlias) ? GruppenEintraege[f2].m_FeldAlias : GruppenEintraege[f2].m_FeldName;
                }
                else
                {
                    Gruppe = Gruppe + (!string.IsNullOrWhiteSpace(GruppenEintraege[f2].m_FeldAlias) ? " | " + GruppenEintraege[f2].m_FeldAlias : " | " + GruppenEintraege[f2].m_FeldName);
                }
            }

            var Punkt2 = new FarbschemaInfoListe
            {
                m_Bezeichnung = Gruppe,
                m_Liste = new List<FarbschemaInfo>()
            };

            foreach (FarbschemaInfo Schema in GruppenEintraege)
            {
                FarbschemaInfo Exponat = new FarbschemaInfo
                {
                    m_Art = Schema.m_Art,
                    m_Beschreibung = Schema.m_Beschreibung,
                    m_FeldAlias = Schema.m_FeldAlias,
                    m_FeldName = Schema.m_FeldName,
                    m_Pfad = Schema.m_Pfad,
                    m_SchemaId = Schema.m_SchemaId,
                    m_TabellenId = Schema.m_TabellenId,
                    m_TabellenTitel = Schema.m_TabellenTitel
                };
                Punkt2.m_Liste.Add(Exponat);
            }
            Gruppen.Add(Punkt2);

            // OrderBy is stable, so groups with equal labels keep their input order. Labels are
            // compared with the default string comparer.
            List<FarbschemaInfoListe> SortierteGruppen = Gruppen.OrderBy(x => x.m_Bezeichnung).ToList();

            // The groups are flattened in sorted order, and each entry is copied again.
            var Ergebnis = new List<FarbschemaInfo>();

            foreach (FarbschemaInfoListe SortierteGruppe in SortierteGruppen)
            {
                foreach (FarbschemaInfo Out in SortierteGruppe.m_Liste)
                {
                    FarbschemaInfo Exponat = new FarbschemaInfo
                    {
                        m_Art = Out.m_Art,
                        m_Beschreibung = Out.m_Beschreibung,
                        m_FeldAlias = Out.m_FeldAlias,
                        m_FeldName = Out.m_FeldName,
                        m_Pfad = Out.m_Pfad,
                        m_SchemaId = Out.m_SchemaId,
                        m_TabellenId = Out.m_TabellenId,
                        m_TabellenTitel = Out.m_TabellenTitel
                    };
                    Ergebnis.Add(Exponat);
                }
            }
            return Ergebnis;
        }
        /// <summary>
        /// Splits Liste in order. Entries whose path is exactly "Standard" are appended to
        /// StandardListe, which is not cleared first, and Liste is replaced by the rest.
        /// </summary>
        public bool StandardListe(ref List<FarbschemaInfo> Liste, ref List<FarbschemaInfo> StandardListe)
        {
            var NichtStandard = new List<FarbschemaInfo>();
            //Gruppiert die Tabellen
            foreach (FarbschemaInfo Info in Liste)
            {
                // The comparison is an exact, case-sensitive string match.
                if (Info.m_Pfad == "Standard")
                {
                    StandardListe.Add(Info);
                }
                else
                {
                    NichtStandard.Add(Info);
                }
            }
            // Because of ref, the caller's variable now points to the new list of the remaining
            // entries.
            Liste = NichtStandard;
            // Always returns true.
            return true;
        }

        //Eventprozeduren
        private void FormFarbschemaLegende_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Stores the window position in the customer database each time the legend window
            // closes.
            DiensteAllgemein.FormPositionSchreiben(m_frmLegende, m_FormHaupt.m_DBParaKunde);
        }
    }
}
