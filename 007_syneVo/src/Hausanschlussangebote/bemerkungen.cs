/*
 * Writes the closing text sections of an offer into an Excel worksheet, going down from a given
 * cell. The sections are an optional heading, a fixed five-line notice, template blocks copied
 * from the "Bemerkungen" and "Angebot_Abschlussklauseln" sheets, and the remark rows held in rdat.
 * SchreibeBemerkungen moves one xlsNavi cursor down the sheet and, after each section, adds an
 * Umbruchblock with that section's first and last row to the caller's list. It calls
 * xlsSchreibeBemerkungen to write the database remarks and set their font. Each section starts
 * where the previous one left the cursor, so the order of the sections fixes the layout.
 */
using SYVELIO;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Hausanschlussangebote
{
    public class Bemerkungen
    {
        /// <summary>
        /// Range used by xlsSchreibeBemerkungen; its final value spans the written remark rows when
        /// their font is set.
        /// </summary>
        private Microsoft.Office.Interop.Excel.Range _xlra;
        
        
        /// <summary>
        /// Writes every section below schreibzelle and returns a navigator at the end of the copied
        /// closing clauses; Umbruchblöcke grows by one entry per written section.
        /// </summary>
        public xlsNavi SchreibeBemerkungen(string oracle_Datenbank, xlsNavi schreibzelle, int angi, Microsoft.Office.Interop.Excel.Worksheet xlws
                                          , ExcelDatei xlsdat, List<Umbruchblock> Umbruchblöcke, rueckwerte_daten rdat, string MehrspartenGesamtkostenNullodernicht, System.IO.FileInfo xlsDateiInfo)
        {
            xlws.Select(true);
            // 0 and 2 always get the heading and the notice; any other value gets the heading only
            // if remarks exist.
            int TbDaBas = Convert.ToInt16(rdat.projekt.TiefbauAuftrag);     // Basis Tiefbau oder Einbrucharbeiten

            // Block count before this method adds anything; later comparisons with
            // Umbruchblöcke.Count show whether an earlier section here has already added a block.
            int lanz = Umbruchblöcke.Count;                                 // Anzahl der Umbruchblöcke an dieser Stelle

            schreibzelle.geheZuSpaltex("A");
            // Row just above the heading, so the first block added here can include the heading
            // and keep it on the same page as its text.
            xlsNavi DirVorBeme = new xlsNavi(schreibzelle.Zelle);
            schreibzelle.gehexZeilenweiter(1);

            bool mitUeberschrift;
            switch (TbDaBas) {
                case 0:                     // Zeilenerhöhung die bisher in "Rueckwerte" getätigt wurde nun hier:
                case 2:                     // "
                    mitUeberschrift = true;
                    break;
                default:
                    // ist für alle anderen außer TB=0 oder DA=2
                    mitUeberschrift = rdat.Bemerkungen.Bemerks.Rows.Count > 0;
                    break;
            }

            if (mitUeberschrift) {
                // Leaves one empty row between the heading and the row above it, then the two-row
                // step at the end leaves one empty row before the content.
                schreibzelle.gehexZeilenweiter(2);
                Microsoft.Office.Interop.Excel.Range xlflaeche = xlws.Range[schreibzelle.Zelle];
                xlflaeche.Font.Bold = true;
                xlflaeche.Font.Underline = true;
                xlflaeche.Font.Size = 12;
                xlflaeche.HorizontalAlignment = Microsoft.Office.Interop.Excel.XlHAlign.xlHAlignLeft;
                xlflaeche.FormulaR1C1 = "Bemerkungen";
                schreibzelle.geheZuSpaltex("A");
                schreibzelle.gehexZeilenweiter(2);
            }

            if (TbDaBas == 0 || TbDaBas == 2) {
                #region Merkblatt
                List<string> MerkBlattAuftragTiefbau = new List<string>();
                MerkBlattAuftragTiefbau.Add("Merkblatt für die bauseitige Ausführung der Tiefbauarbeiten ist beigefügt und unbedingt an");
                MerkBlattAuftragTiefbau.Add("Ihre ausführende Tiefbaufirma auszuhändigen. Die Durchmesser der Versorgungsleitungen");
                MerkBlattAuftragTiefbau.Add("sind eigenverantwortlich in Erfahrung zu bringen. Sollten die Kernbohrungen oder Dichtein-");
                MerkBlattAuftragTiefbau.Add("sätze für die Gebäudedurchdringung nicht zu den Durchmessern unserer Versorgungslei-");
                MerkBlattAuftragTiefbau.Add("tungen passen, kann die Montage der Anschlussleitungen nicht erfolgen.");

                // Each notice line goes into its own cell with the bold left-aligned standard
                // format at size 10, one row per line.
                foreach (string s in MerkBlattAuftragTiefbau) {
                    Microsoft.Office.Interop.Excel.Range AuftragTiefbauZelle = ExcelText.FormatZelle_StandardFettLinks(xlws, schreibzelle);
                    AuftragTiefbauZelle.FormulaR1C1 = s;
                    AuftragTiefbauZelle.Font.Size = 10;
                    schreibzelle.gehexZeilenweiter(1);
                }

                schreibzelle.gehexZeilenweiter(1);

                // Starts at DirVorBeme, so this block covers the heading and the notice together.
                Umbruchblöcke.Add(new Umbruchblock("Merkblatt_Tiefbau", DirVorBeme.Zeile, schreibzelle.Zeile, xlws));
                #endregion
            }


            schreibzelle.gehexZeilenweiter(1);
            if (rdat.Auftragsart_Angebot_für.Contains("Vorverlegung")) {
                xlsNavi DirVorVorBeme = new xlsNavi(schreibzelle.Zelle);
                schreibzelle.gehexZeilenweiter(1);
                // Copies template block 22 of the "Bemerkungen" sheet, columns A to S, at the
                // current row; the cell that KopiereBlocksatz returns becomes the cursor, and that
                // row is set to 9.2 cm converted to points.
                schreibzelle.Zelle = xlsEinzelkosten.KopiereBlocksatz((Microsoft.Office.Interop.Excel.Worksheet)xlsdat.Applikation.Worksheets["Bemerkungen"], 22, xlws, schreibzelle.Zeile, xlsdat, "A", "S").Zelle;
                xlws.Range[schreibzelle.Zelle].EntireRow.RowHeight = xlsdat.Applikation.CentimetersToPoints(9.2);
                schreibzelle.gehexZeilenweiter(1);

                // If Count still equals lanz, no notice block was added, so this block starts at
                // DirVorBeme to take the heading. For example, with TbDaBas 1, remarks present and
                // a "Vorverlegung" order, the heading belongs to VV_Bemerkungen.
                if (Umbruchblöcke.Count == lanz) { Umbruchblöcke.Add(new Umbruchblock("VV_Bemerkungen", DirVorBeme.Zeile, schreibzelle.Zeile, xlws)); } else {
                    Umbruchblöcke.Add(new Umbruchblock("VV_Bemerkungen", DirVorVorBeme.Zeile, schreibzelle.Zeile, xlws));
                }

            }
            schreibzelle.gehexZeilenweiter(1);

            // DEM[ 07] Test auf Bemerkungsanzahl:
            if (rdat.Bemerkungen.Bemerks.Rows.Count > 0) {

                xlsNavi DirBem = new xlsNavi(schreibzelle.Zelle);

                schreibzelle = xlsSchreibeBemerkungen(xlws, rdat.Bemerkungen, schreibzelle, MehrspartenGesamtkostenNullodernicht);


                // Same rule: the remarks block takes the heading only if neither the notice nor
                // the VV block has already taken it.
                if (Umbruchblöcke.Count == lanz) { Umbruchblöcke.Add(new Umbruchblock("Bemerkungen", DirVorBeme.Zeile, schreibzelle.Zeile, xlws)); } else {
                    Umbruchblöcke.Add(new Umbruchblock("Bemerkungen", DirBem.Zeile, schreibzelle.Zeile, xlws));
                }
            }

            #region Geschäftsbedingungen

            schreibzelle.gehexZeilenweiter(1);
            xlsNavi DirGesch = new xlsNavi(schreibzelle.Zelle);

            schreibzelle.gehexZeilenweiter(1);
            // Template block 3 holds the terms text; its row is set to 5.16 cm.
            schreibzelle.Zelle = xlsEinzelkosten.KopiereBlocksatz((Microsoft.Office.Interop.Excel.Worksheet)xlsdat.Applikation.Worksheets["Bemerkungen"], 3, xlws, schreibzelle.Zeile, xlsdat, "A", "S").Zelle;
            xlws.Range[schreibzelle.Zelle].EntireRow.RowHeight = xlsdat.Applikation.CentimetersToPoints(5.16);
            schreibzelle.gehexZeilenweiter(1);

            // Added every time, whatever TbDaBas or the order type is.
            Umbruchblöcke.Add(new Umbruchblock("AGB", DirGesch.Zeile, schreibzelle.Zeile, xlws));

            Umbruchblock AbhaerteGesch = new Umbruchblock("AGB", DirGesch.Zeile, schreibzelle.Zeile, xlws);
            #endregion

            #region Laser Wasser Vereinbarungen

            schreibzelle.gehexZeilenweiter(1);
            xlsNavi DirLWL = new xlsNavi(schreibzelle.Zelle);

            schreibzelle.gehexZeilenweiter(1);
            // Template block 5, with its row set to 13.73 cm.
            schreibzelle.Zelle = xlsEinzelkosten.KopiereBlocksatz((Microsoft.Office.Interop.Excel.Worksheet)xlsdat.Applikation.Worksheets["Bemerkungen"], 5, xlws, schreibzelle.Zeile, xlsdat, "A", "S").Zelle;
            xlws.Range[schreibzelle.Zelle].EntireRow.RowHeight = xlsdat.Applikation.CentimetersToPoints(13.73); // 75er Height
            schreibzelle.gehexZeilenweiter(1);

            Umbruchblöcke.Add(new Umbruchblock("LWL_Vereinb", DirLWL.Zeile, schreibzelle.Zeile, xlws));
            #endregion

            #region AGBs Alle sparten
            schreibzelle.gehexZeilenweiter(1);
            // The final block starts one row below the end of the LWL block.
            int LetzteZeileZelleVorherigeUmbruchBlockSeite = schreibzelle.Zeile;
            schreibzelle.gehexZeilenweiter(1);
            Microsoft.Office.Interop.Excel.Worksheet AGBs;
            xlsNavi SchreibzellenPosAGBs;
            // Both branches read the same sheet but copy different rows: 51 to 70 for
            // "Vorverlegung" orders, 3 to 31 otherwise.
            if (rdat.Auftragsart_Angebot_für.Contains("Vorverlegung")) {
                AGBs = xlsdat.Applikation.Worksheets["Angebot_Abschlussklauseln"];
                SchreibzellenPosAGBs = xlsEinzelkosten.KopiereBlock(AGBs, 51, 70, xlws, schreibzelle.Zeile, xlsdat, true);
            } else {
                AGBs = xlsdat.Applikation.Worksheets["Angebot_Abschlussklauseln"];
                SchreibzellenPosAGBs = xlsEinzelkosten.KopiereBlock(AGBs, 3, 31, xlws, schreibzelle.Zeile, xlsdat, true);
            }

            // This block reuses the name "Bemerkungen" and ends at the row that KopiereBlock
            // returns.
            Umbruchblöcke.Add(new Umbruchblock("Bemerkungen", LetzteZeileZelleVorherigeUmbruchBlockSeite, SchreibzellenPosAGBs.Zeile, xlws));
            #endregion

            #region Letzte Zeile Excel freimachen

            // Built from the end cell of the clauses, so the caller continues after the clauses
            // rather than from schreibzelle.
            xlsNavi xlspos = new xlsNavi(SchreibzellenPosAGBs.Zelle);

            xlws.Select(true);

            #endregion

            return xlspos;
        }
        
        
        /// <summary>
        /// Writes each remark row of asdall from ipos downward, four text lines per remark followed
        /// by one empty row, then sets Tahoma 9 on all the rows it covered. Returns ipos moved to
        /// the last row, column Z.
        /// </summary>
        internal xlsNavi xlsSchreibeBemerkungen(Microsoft.Office.Interop.Excel.Worksheet xlwsh, AlleBemerkungen asdall, xlsNavi ipos, string MehrsparteGesamtkostenNullodernicht)
        {
            int FontGroes = 9;
            string Fontname = "Tahoma";

            SYVELIO.xlsZellnavi xlscn = new SYVELIO.xlsZellnavi();

            xlscn.Zelle = ipos.Zelle;

            _xlra = xlwsh.Range[ipos.Zelle, ipos.Zelle];
            ExcelText.FormatZelle_StandardNormalLinks(xlwsh, ipos);

            try {
                // Fills the gap texts with the argument 25 before the rows are read. If this
                // fails, only a message is shown and the rows are written as they are.
                asdall.FuelleLueckentexte(25);
            } catch (Exception e) {
                SYVELIO.MeldungsFenster.Zeigen("Bemerkungen: Ein Lückentext konnte nicht gefüllt werden!\n" + e.ToString());
            }

            xlscn.gehexZeilenweiter(1);

            // A remark whose first line is the multi-utility drilling sentence is skipped only
            // when MehrsparteGesamtkostenNullodernicht is exactly "0"; any other value writes it.
            foreach (DataRow item in asdall.Bemerks.Rows) {
                
                // ist für Keine Versorgungsspartenangebote
                if (item["BEM_ZEILE1"].ToString() == "Bei der Mehrsparten-Hauseinführung für Wasser und Strom wird die Bohrung bauseits ausgeführt."
                    && MehrsparteGesamtkostenNullodernicht == "0") continue;
                
                // Columns BEM_ZEILE1 to BEM_ZEILE4 and their _FETTANTEIL partners must exist, or
                // the DataRow indexer throws. Each call returns the cursor that the next line
                // continues from.
                for (int i = 1; i <= 4; i++) {
                    xlscn = asdall.SchreibeBemZeileXls(xlscn, xlwsh, item["BEM_ZEILE" + i].ToString(), item["BEM_ZEILE" + i + "_FETTANTEIL"].ToString());
                }

                xlscn.gehexZeilenweiter(1);
                _xlra = xlwsh.Range[xlscn.Zelle];
            }

            // Moving to column Z makes the range run from the start cell to the last written row.
            // Whole rows then get Tahoma 9, which replaces any font name and size set while
            // writing.
            xlscn.geheZuSpaltex("Z");

            _xlra = xlwsh.Range[ipos.Zelle, xlscn.Zelle];
            _xlra.Select();
            _xlra.EntireRow.Select();
            _xlra.EntireRow.Font.Name = Fontname;
            _xlra.EntireRow.Font.Size = FontGroes;

            ipos.Zelle = xlscn.Zelle;

            return ipos;
        }        
    }
}
