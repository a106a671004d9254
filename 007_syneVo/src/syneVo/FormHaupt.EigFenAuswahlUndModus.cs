using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Data.Common;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Linq;
using System.Text;
#if NETCORE
using System.Net.Http;
#else
using System.Net.Http;
#endif
using System.Text.RegularExpressions;
using PropertyGridEx;
using Microsoft.Office.Interop.Word;
using StringVerschluesselung;
using System.Net.Mail;
using System.Data.OleDb;
using System.Data.SQLite;
using System.Globalization;
using System.Xml.Linq;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace syneVo
{
    public partial class FormHaupt : System.Windows.Forms.Form
    {
        bool EigFen_HierFeldFuellen(string HierNameEin)
        {
            string strHierName;
            string strSqlHier;
            string strParentAlias;
            FeldHierInfo clsHierInfo;
            var mapHierarchie = new Dictionary<int, FeldHierInfo>();

            foreach (DictionaryEntry recKeyValuePair in m_MapFeldInfo)
            {
                var clsFeldInfo = (FeldInfo)recKeyValuePair.Value;
                if (clsFeldInfo.HierName == HierNameEin)
                {
                    clsHierInfo = new FeldHierInfo();
                    clsHierInfo.Stufe = clsFeldInfo.HierStufe;
                    clsHierInfo.SQL = clsFeldInfo.HierSQL;
                    clsHierInfo.FeldWert = (string)m_DataGridZeile[clsFeldInfo.FeldAlias];
                    foreach (CustomProperty prop in EigFen.Item)
                    {
                        if (((FeldInfo)prop.Tag).Name == clsFeldInfo.FeldAlias)
                        {
                            clsHierInfo.EigFenItem = prop;
                            break;
                        }
                    }

                    mapHierarchie[clsHierInfo.Stufe] = clsHierInfo;
                }
            }

            //------------------------------
            //## die oberste Ebene bis zur untersten ausfüllen                

            int idxStufe = 1;
            while (mapHierarchie.ContainsKey(idxStufe))
            {
                clsHierInfo = (FeldHierInfo)mapHierarchie[idxStufe];
                strSqlHier = clsHierInfo.SQL;

                // MutterId frühzeitig ersetzen, da MutterId im Hierarchie-SQL
                // mehrmals in der HAUPT-Where-Klausel verwendet wird
                strSqlHier = ErsetzeMutterId(strSqlHier, m_TabellenInfo.MutterIdWert, m_TabellenInfo.MutterIdFeld_Typ);
                strSqlHier = strSqlHier.Replace("^Id", m_TabellenInfo.SchluesselWert);

                //## Platzhalterfelder dynamisch nach Vorgängern mappen
                // also z.B. '^Stufe1' durch den Wert von Feld Stufe1 ersetzen für in the ^Id-Stufenbildung
                for (int upIdx = idxStufe - 1; upIdx >= 1; upIdx--)
                {
                    FeldHierInfo clsUpHierInfo = (FeldHierInfo)mapHierarchie[upIdx];
                    strParentAlias = "^Stufe" + upIdx.ToString();
                    if (string.IsNullOrEmpty(clsUpHierInfo.FeldWert))
                    {
                        // entweder Ἴ'wert' oder Ἴwert' ersetzen
                        strSqlHier = Regex.Replace(strSqlHier, @"=\s*'?\" + strParentAlias + @"'?", "IS NULL");
                        strSqlHier = Regex.Replace(strSqlHier, @"'?\" + strParentAlias + @"'?", "NULL", RegexOptions.None);
                    }
                    else
                    { 
                        // entweder Ἴ'wert' oder Ἴwert' ersetzen
                        strSqlHier = strSqlHier.Replace(strParentAlias, SYVELIO.Erweiterungen.AlsTextFuerSql(clsUpHierInfo.FeldWert));
                    }
                }


                var arZeilenListeNeu = new ArrayList();

                if (!m_DB.SQLAbfrage(strSqlHier))
                    return false;

                DbDataReader reader = m_DB.Reader;
                bool fgCurFeldWertHit = false;
                while (reader.Read())
                {
                    strHierName = Convert.ToString(reader["Wert"]).Trim();
                    if (strHierName == clsHierInfo.FeldWert)
                        fgCurFeldWertHit = true;
                    arZeilenListeNeu.Add(strHierName);
                }

                m_DB.Reader.Close();

                clsHierInfo.EigFenItem.Choices = new CustomChoices(arZeilenListeNeu);

                if (m_fgDatensatzNeu && !fgCurFeldWertHit)
                {
                    if (arZeilenListeNeu.Count > 0)
                    {
                        clsHierInfo.FeldWert = (string)arZeilenListeNeu[0];
                        clsHierInfo.EigFenItem.Value = clsHierInfo.FeldWert;
                    }
                    else
                    {
                        clsHierInfo.FeldWert = "";
                        clsHierInfo.EigFenItem.Value = clsHierInfo.FeldWert;
                    }

                    mapHierarchie.Remove(idxStufe);
                    mapHierarchie[idxStufe] = clsHierInfo;
                }

                idxStufe++;
            }

            return true;
        }

        private void EigFen_SelectedGridItemChanged(object sender, SelectedGridItemChangedEventArgs e)
        {
            //### Id merken, wird im SQL verwendet
            SetzeSchluesselWert();

            //### Änderungen sind nur für Detailzeilen zu behandeln
            if (e.NewSelection.GridItemType != GridItemType.Property)
                return;

            //## nur im Schreibmodus:
            if (this.dataGridView1.ReadOnly)
                return;

            // Infos aus Tag-Feld der CustomProperty übernehmen
            string strFeldNameAlias = string.Empty;
            string strDesc = string.Empty;
            PropertyGridEx.PropertyGridEx myPGE = sender as PropertyGridEx.PropertyGridEx;
            if (myPGE != null)
            {
                foreach (CustomProperty prop in myPGE.Item)
                {
                    if (prop.Name == e.NewSelection.Label)
                    {
                        var tmpFeldInfo = prop.Tag as FeldInfo;
                        if (tmpFeldInfo != null)
                        {
                            strFeldNameAlias = tmpFeldInfo.Name;
                            strDesc = prop.Description;
                            break;
                        }
                    }
                }
            }

            //#########################
            //## Zeiger navigieren zur DocComment-Steuerelement

            Control ctlDocComment = null;
            Control ctlGridView = null;

            //-----------------------------------
            //## Zeiger navigieren zur DocComment-Steuerelement
            int Wunschhöhe = 0;
            foreach (Control ctlCur in ((Control)EigFen).Controls)
            {
                Type typCur = ctlCur.GetType();
                if (typCur.Name == "DocComment")
                {
                    ctlDocComment = ctlCur;

                    //-- den Schutz vor Höhenänderung deaktivieren
                    FieldInfo fldInfoUserSized = typCur.BaseType.GetField("userSized", BindingFlags.NonPublic | BindingFlags.Instance);
                    if (fldInfoUserSized != null)
                    {
                        fldInfoUserSized.SetValue(ctlDocComment, true);
                    }

                    //---------------------------------------------
                    //## ermittle gewünschte Zeilenhöhe
                    using (Graphics g = Graphics.FromHwnd(ctlCur.Handle))
                    {
                        int paddingRight = ctlDocComment.ClientRectangle.Width - 20;

                        Wunschhöhe = TextRenderer.MeasureText(g, strDesc + "\n", ctlDocComment.Font
                            , new Size(paddingRight, int.MaxValue), TextFormatFlags.WordBreak).Height;
                        Wunschhöhe += 20; // Kopfzeile sowie Fußzeile + Inset jeweils 10px
                    }
                    continue;
                }

                if (typCur.Name == "PropertyGridView")
                {
                    ctlGridView = ctlCur;
                    continue;
                }
            }

            if (ctlDocComment != null && ctlGridView != null)
            {
                //### Anpassungen am Controls-Layout

                Wunschhöhe = Math.Max(Math.Min(Wunschhöhe, 120), 40);
                int dyTopOffset = (Wunschhöhe - ctlDocComment.Height);

                if (ctlDocComment.Height != Wunschhöhe)
                {
                    ctlDocComment.Height = Wunschhöhe;
                    ctlDocComment.Top = ctlDocComment.Top - dyTopOffset;
                    ctlGridView.Height = ctlGridView.Height - dyTopOffset;

                    //-----------------
                    //## Zeitweils den Event "Selected Grid Item Changed" außer Aktion setzen wg. Neuzeichnung
                    //## ansonsten rattert es pro Druck auf eine Pfeiltaste im Schnick
                    ((PropertyGrid)EigFen).SelectedGridItemChanged -= new System.Windows.Forms.SelectedGridItemChangedEventHandler(EigFen_SelectedGridItemChanged);

                    ((Control)EigFen).Refresh();

                    ((PropertyGrid)EigFen).SelectedGridItemChanged += new System.Windows.Forms.SelectedGridItemChangedEventHandler(EigFen_SelectedGridItemChanged);
                }
            }

            string strFeldAlias = "";
            if (string.IsNullOrEmpty(strFeldNameAlias))
                strFeldNameAlias = e.NewSelection.Label;

            string strFeldWert;
            if (e.NewSelection.Value == null)
                strFeldWert = string.Empty;
            else
                strFeldWert = e.NewSelection.Value.ToString();
            FeldNameAusAlias(strFeldNameAlias, ref strFeldAlias);
            var clsFeldInfo = m_MapFeldInfo[strFeldAlias] as FeldInfo;
            
            //## Vorsichtsmaßnahme
            if (clsFeldInfo == null)
                return;

            CustomProperty curCustomProp = null;
            foreach (CustomProperty prop in EigFen.Item)
            {
                if (((FeldInfo)prop.Tag).Name == strFeldNameAlias)
                {
                    curCustomProp = prop;
                    break;
                }
            }
            if (curCustomProp == null || curCustomProp.IsReadOnly)
                return;

            if (curCustomProp.Choices != null)
                return;


            //## bei Detailzeilen die Kombo auf Basis eines SQLs befüllen:
            if (clsFeldInfo.Auswahl_SQL != "" && !Regex.IsMatch(clsFeldInfo.Steuerelement, @"Mehrfachauswahl$|Vorschläge$"))
            {
                var arZeilenListeNeu = new ArrayList();

                string strCurFeldWert = curCustomProp.Value?.ToString() ?? string.Empty;
                string strSql = AuswahlSqlErsetzeId(clsFeldInfo.Auswahl_SQL
                    , clsFeldInfo.IdKlausel, clsFeldInfo.Auswahl_MutterIdKlausel);

                // Auswahl_Sql auf eventuell andere Datenquelle umschalten
                // dafür die Datenquelle nur für diese Abfrage gezielt ummappen mit ALTER SESSION SET CURRENT_SCHEMA = ...

                string strDatenQuelleSichern = m_TabellenInfo.DatenQuelle;

                if (!string.IsNullOrWhiteSpace(clsFeldInfo.AbweichendeDatenquelle))
                    DatenQuelleVerbinden(clsFeldInfo.AbweichendeDatenquelle);

                strSql = PlatzhalterErsetzen(strSql);

                if (!m_DB.SQLAbfrage(strSql))
                {
                    if (!string.IsNullOrWhiteSpace(clsFeldInfo.AbweichendeDatenquelle))
                        DatenQuelleVerbinden(strDatenQuelleSichern);
                    return;
                }

                string[] arDatentypenViaDbl = new string[] { "Decimal", "Double", "Single" };
                bool fgCurFeldWertHit = false;
                while (m_DB.Reader.Read())
                {
                    string strFeldWertFormatiert;

                    // Oracle-Provider gibt bei Datentyp numeric(10,4) einen .-Lokalisierten Wert 
                    // an den ADO.NET-Consumer zurück, dieser .-lokalisierte Wert stimmt aber nicht
                    // mit dem Wert aus der DB überein, wenn das Programm mit Deutsch-PC gestartet wird
                    if (arDatentypenViaDbl.Contains(clsFeldInfo.FeldTyp))
                        strFeldWertFormatiert = string.Format(CultureInfo.InvariantCulture, "{0}", m_DB.Reader["Wert"]);
                    else
                        strFeldWertFormatiert = Convert.ToString(m_DB.Reader["Wert"]).Trim();

                    //## Postgres liefert für Datumstyp '1900-01-01' trotzdem Uhrzeit mit, abschneiden
                    if (clsFeldInfo.FeldTyp == "DateTime" && strFeldWertFormatiert.Length >= 10)
                        strFeldWertFormatiert = strFeldWertFormatiert.Substring(0, 10);

                    arZeilenListeNeu.Add(strFeldWertFormatiert);

                    if (strFeldWertFormatiert == strCurFeldWert)
                        fgCurFeldWertHit = true;
                }

                m_DB.Reader.Close();

                //## Für spätere Abfragen wieder die eigentliche Datenquelle setzen
                if (!string.IsNullOrWhiteSpace(clsFeldInfo.AbweichendeDatenquelle))
                    DatenQuelleVerbinden(strDatenQuelleSichern);

                
                //## wenn eine Auswahlliste einen anderen Wert als in der Liste schon angezeigt wird 
                //   aufgrund anderer Bedingungen priorisiert
                if (!fgCurFeldWertHit)
                    arZeilenListeNeu.Insert(0, strCurFeldWert);

                curCustomProp.Choices = new CustomChoices(arZeilenListeNeu);
                ((Control)EigFen).Refresh();
            }


            //## Referenztabelle ermitteln:
            else if (clsFeldInfo.Referenz_SQL != "")
            {
                var arZeilenListeNeu = new ArrayList();

                string strSql = AuswahlSqlErsetzeId(clsFeldInfo.Referenz_SQL
                    , clsFeldInfo.IdKlausel, clsFeldInfo.Referenz_MutterIdKlausel);

                // Auswahl_Sql auf eventuell andere Datenquelle umschalten
                // dafür die Datenquelle nur für diese Abfrage gezielt ummappen mit ALTER SESSION SET CURRENT_SCHEMA = ...
                string strDatenQuelleSichern = m_TabellenInfo.DatenQuelle;

                if (!string.IsNullOrWhiteSpace(clsFeldInfo.AbweichendeDatenquelle))
                    DatenQuelleVerbinden(clsFeldInfo.AbweichendeDatenquelle);
                
                using (DbCommand myCmd = m_DB.Verbindung.CreateCommand())
                {
                    myCmd.CommandText = strSql;

                    using (DbDataReader reader = myCmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            string strFeldWertFormatiert = Convert.ToString(reader["Wert"]).Trim();
                            arZeilenListeNeu.Add(strFeldWertFormatiert);
                            if (strFeldWertFormatiert == strFeldWert)
                            {
                                curCustomProp.Value = strFeldWertFormatiert; // wenn das Feld leer war, wird es sonst NULL
                            }
                        }
                    }

                    curCustomProp.Choices = new CustomChoices(arZeilenListeNeu);

                    // z.B. der ObjektTyp hat bereits Elemente in der Liste, 
                    //      chperht aber doppelbelegung
                    //      Lösung: Eventtemporär lösen
                    ((PropertyGrid)EigFen).SelectedGridItemChanged -= new System.Windows.Forms.SelectedGridItemChangedEventHandler(EigFen_SelectedGridItemChanged);
                    ((Control)EigFen).Refresh();
                    ((PropertyGrid)EigFen).SelectedGridItemChanged += new System.Windows.Forms.SelectedGridItemChangedEventHandler(EigFen_SelectedGridItemChanged);
                }

                if (!string.IsNullOrWhiteSpace(clsFeldInfo.AbweichendeDatenquelle))
                    DatenQuelleVerbinden(strDatenQuelleSichern);
            }
        }

        private object EigFen_bnFarbe_OnClick(object sender, EventArgs e)
        {
            var ppd=(CustomProperty.CustomPropertyDescriptor)sender;
            var cp = (CustomProperty)ppd.CustomProperty;
            string strAlterFarbwert = (string)cp.Value;
            //Hex zu color

            var dlgFarbe = new ColorDialog();

            Color clNewColor = Color.White;
            string strNeueFarbe = "";

            strAlterFarbwert = strAlterFarbwert.Trim().Replace(" ", "");

            if (strAlterFarbwert.Contains(','))
            {
                string[] arColors = strAlterFarbwert.Split(new [] {','});
                int intRed = IntAusString(arColors[0]);
                int intGreen = IntAusString(arColors[1]);
                int intBlue = IntAusString(arColors[2]);
                if (intRed != int.MinValue && intGreen != int.MinValue && intBlue != int.MinValue)
                    clNewColor = Color.FromArgb(intRed, intGreen, intBlue);
                else
                    clNewColor = Color.Transparent;
            }
            else
            {
                clNewColor = ColorTranslator.FromHtml(strAlterFarbwert);
            }

            dlgFarbe.Color = clNewColor;
            if (dlgFarbe.ShowDialog() == DialogResult.OK)
            {
                strNeueFarbe = dlgFarbe.Color.R.ToString() + "," + dlgFarbe.Color.G.ToString() + "," + dlgFarbe.Color.B.ToString();
            }
            else
            {
                strNeueFarbe = strAlterFarbwert;
            }

            return strNeueFarbe;
        }

        public void SetzeDataGridZeile(FeldErsetzen fe)
        {
            DataGridViewCell dgvZelle = fe.dgvZelle;
            DataGridViewRow dgvZeile = m_DataGrid.Rows[dgvZelle.RowIndex];

            m_DataGridZeile.Clear();
            foreach (DataGridViewCell zelle in dgvZeile.Cells)
            {
                string strSpaltenAlias = m_DataGrid.Columns[zelle.ColumnIndex].HeaderText;
                string strWert = zelle.Value.ToString();

                m_DataGridZeile.Add(strSpaltenAlias, strWert);
            }
        }



        private void SetzeStatusMaterialisierteSichten(string mvAbhaengigkeiten)
        {
            string mvAuswahlliste = string.Join(", ", mvAbhaengigkeiten
                .Split(new[] { ",", }, StringSplitOptions.RemoveEmptyEntries)
                .Select(e => "'" + e.Trim().ToUpper().Replace("'", "''") + "'"));

            string sql =
                $@"
SELECT 
  compile_state,
  staleness, 
  mview_name
FROM 
  user_mviews 
WHERE 
  mview_name IN ({mvAuswahlliste}) 
  AND (compile_state <> 'VALID'
       OR 
       staleness <> 'FRESH') ";

            try
            {
                if (!m_DB.SQLAbfrage(sql))
                    return;

                bool mvNichtValid = false;
                bool mvNichtFresh = false;
                string mvList = string.Empty;

                using (m_DB.Reader)
                {
                    while (m_DB.Reader.Read())
                    {
                        mvNichtValid = m_DB.Reader.GetString(0) != "VALID";
                        mvNichtFresh = m_DB.Reader.GetString(1) != "FRESH";
                        string mvName = m_DB.Reader.GetString(2);
                        if (!string.IsNullOrEmpty(mvList))
                            mvList += ", \"" + mvName + "\"";
                        else
                            mvList = "\"" + mvName + "\"";
                    }
                }
                
                var tagAuswertung = new string[2];
                StatusMvAktuell.Tag = tagAuswertung;

                // AutoToolTip wieder ausschalten, da er mit Tag 
                // den letzen Mißerfolg erinnert:
                StatusMvAktuell.AutoToolTip = false;

                if (mvNichtValid | mvNichtFresh)
                {
                    StatusMvAktuell.Image = Properties.Resources.Status_MVs_Warnung;

                    tagAuswertung[0] = mvAbhaengigkeiten;
                    tagAuswertung[1] = "Folgende materialisierte Sicht" + (mvList.Contains(",") ? "en sind" : " ist") + " nicht aktuell: " + mvList;



                    if (m_TabellenInfo.WarnungBeiMvNichtAktuell)
                    {
                        SYVELIO.MeldungsFenster.Zeigen(m_Dol.Ueb("UDV", "Bitte beachten Sie, dass die angezeigten Daten möglicherweise nicht aktuell sind.\r\nZum Aktualisieren wählen Sie bitte im Kontextmenü der Schaltfäche \"Status Datenquelle\" unten links den Punkt \"Materialisierte Sichten aktualisieren\"."));
                    }

                }
                else
                {
                    StatusMvAktuell.Image = Properties.Resources.Status_MVs_Aktuell;
                    tagAuswertung[0] = m_Dol.Ueb("UDV", "Aktuell");
                    tagAuswertung[1] = m_Dol.Ueb("UDV", "Alle zu Grunde liegenden materialisierten Sichten sind aktuell.");
                }


            }
            catch { }

        }


        /// <summary>
        /// Setzt die Bearebitungsmodus-Schaltfläche
        /// </summary>
        /// <param name="modus"></param>
        private void SetzeModus(Modus modus)
        {
            switch (modus)
            {
                case Modus.NurLesen:
                    m_ModusAktuell = Modus.NurLesen;
                    StatusEditModus.Text = m_Dol.Ueb("UDV", "Modus: nur lesen");
                    StatusEditModus.BackColor = Color.LimeGreen;
                    dataGridView1.ReadOnly = true;
                    SchalteBearbeitungsmodusUm(); // liest Validierungsmodus immer aus ausgewähltem Datensatz aus dataGrid)
                    bnDatensatzNeu.Enabled = false;
                    bnLoeschen.Enabled = false;
                    bnErsetzen.Enabled = false;
                    break;

                case Modus.Lesen:
                    m_ModusLetzter = Modus.Lesen;
                    m_ModusAktuell = Modus.Lesen;
                    StatusEditModus.Text = m_Dol.Ueb("UDV", "Modus: lesen");
                    dataGridView1.ReadOnly = true;
                    SchalteBearbeitungsmodusUm(); // liest Validierungsmodus immer aus ausgewähltem Datensatz aus dataGrid)
                    StatusEditModus.BackColor = Color.LightGreen;
                    StatusEditModus.Image = Properties.Resources.BuchAuf16x16;

                    bnDatensatzNeu.Enabled = false;
                    bnLoeschen.Enabled = false;
                    bnErsetzen.Enabled = false;
                    break;

                case Modus.Schreiben:
                    m_ModusLetzter = Modus.Schreiben;
                    m_ModusAktuell = Modus.Schreiben;
                    StatusEditModus.Text = m_Dol.Ueb("UDV", "Modus: schreiben");
                    dataGridView1.ReadOnly = false;
                    SchalteBearbeitungsmodusUm(); // liest Validierungsmodus immer aus ausgewähltem Datensatz aus dataGrid)
                    StatusEditModus.BackColor = Color.FromArgb(255, 255, 125);
                    StatusEditModus.Image = Properties.Resources.Stift16x16;
                    if (m_TabellenInfo.SQL_Neu == "")
                    {
                        bnDatensatzNeu.Enabled = false;
                    }
                    else
                    {
                        bnDatensatzNeu.Enabled = true;
                    }
                    bnLoeschen.Enabled = true;
                    bnErsetzen.Enabled = true;

                    SetzeSpaltenEigenschaften();
                    break;
            }

            HoleTabellenRechte();

            foreach (TabellenRecht tr in m_TabellenRechte)
            {
                if (tr.m_TabellenId == m_TabellenInfo.Id)
                {
                    m_TabellenRecht = tr;
                    break;
                }
            }
            if (m_TabellenRecht != null && m_TabellenRecht.m_TabellenId == m_TabellenInfo.Id)
            {
                if (m_TabellenRecht.m_fgDatensatzAnlegen == false)
                {
                    bnDatensatzNeu.Enabled = false;
                }

                if (m_TabellenRecht.m_fgDatensatzLoeschen == false)
                {
                    bnLoeschen.Enabled = false;
                }
            }
        }

        private void SetzeSpaltenEigenschaften()
        {
            //## Grid mit bearbeitbaren Feldern anzeigen oder nicht (z.b. bei Version Advanced):
            foreach (DataGridViewColumn dgvc in dataGridView1.Columns)
            {
                string name = dgvc.DataPropertyName;

                if (m_MapFeldInfo.ContainsKey(name))
                {
                    FeldInfo f = (FeldInfo)m_MapFeldInfo[name];

                    if (f.editierbar == false)
                    {
                        dgvc.ReadOnly = true;
                    }

                    if (f.editierbar == false && m_ModusAktuell == Modus.Schreiben)
                    {
                        dgvc.DefaultCellStyle.ForeColor = Color.DimGray;
                    }
                }
            }
        }

        private void SetzeVersion(Version version)
        {
            switch (version)
            {
                case Version.Basis:
                    StatusBasisVersion.Text = m_Dol.Ueb("UDV", "Basisversion");
                    StatusBasisVersion.Image = Properties.Resources.Basisversion;
                    m_fgBasisVersion = true;
                    break;

                case Version.Voll:
                    StatusBasisVersion.Text = m_Dol.Ueb("UDV", "Vollversion");
                    StatusBasisVersion.Image = Properties.Resources.Vollversion;
                    m_fgBasisVersion = false;
                    break;
            }
        }
    }
}
