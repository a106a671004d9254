/*
 * Lets the user change one set of graphic attributes on every grid row they selected, for the
 * object type given at construction. Ausfuehren first checks for write mode, then calls Init. Init
 * reads the customer identifier from Parameter.mdb and loads a material key-to-value map from that
 * customer's reference table. Ausfuehren then collects the ENum values of the selected rows and
 * opens the edit dialog, which shares the parameter connection. It builds one StammDatum per
 * object and attribute and hands the list, with the target table for the type, to
 * StammdatenKorrigieren.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using syneVo;
using DBFactory = syneVo.DBFactory;
using SYVELIO;
using PrjKanal.Inspektionseinspielung.StammdatenKorrektur;

namespace PrjKanal.GrafikAttribute
{
    public class Editieren : IDisposable
    {
        private FormHaupt m_FormHaupt;
        private DBFactory m_DB;
        private string m_KundenKürzel;
        /// <summary>
        /// Connection to Parameter.mdb. It is opened in Init and passed to the edit dialog, so Init
        /// must run before the dialog is shown.
        /// </summary>
        private DB m_DbPara = new DB();

        /// <summary>
        /// Maps Schluessel to Wert for the 'Material' topic. A repeated Schluessel keeps the last
        /// row read.
        /// </summary>
        Dictionary<string, string> m_MaterialMap = new Dictionary<string, string>();

        public enum ObjektTyp { Schacht, Schachtdeckel, Schachtbauwerk, Haltung, Leitungspunkt, Leitung };

        public ObjektTyp m_ObjektTyp;

        public string AusFehler { get; set; }

        /// <summary>
        /// Only stores references; no database access happens until Ausfuehren.
        /// </summary>
        public Editieren(ObjektTyp ObjektTypEin, FormHaupt FormHauptEin)
        {
            m_FormHaupt = FormHauptEin;
            m_DB = m_FormHaupt.m_DB;
            m_ObjektTyp = ObjektTypEin;
        }

         /// <summary>
         /// Returns false if the connection or either query fails. AusFehler is filled only when no
         /// identifier row exists; otherwise it stays empty.
         /// </summary>
         private bool Init()
         {
             AusFehler = "";

             // Resolves one folder above the directory holding the parameter path: for
             // C:\a\b\x.mdb this gives C:\a\b\..\Parameter.mdb, that is C:\a\Parameter.mdb.
             string mdbPathPara = Path.Combine(Path.GetDirectoryName(m_FormHaupt.m_MDBParaPfad), @"..\Parameter.mdb");
             string dbPath = string.Format("{0};Data Source={1};Persist Security Info=False", m_FormHaupt.m_JetProvider, mdbPathPara);

             bool erfolg = m_DbPara.Verbinden(dbPath);
             if (!erfolg)
             {
                 return false;
             }

             string sql = "SELECT ParameterWert FROM T_AllgemeinePara WHERE Thema = '_KUNDE' AND ParameterName = 'KENNUNG'";
             erfolg = m_DbPara.SQLAbfrage(sql);
             if (!erfolg)
             {
                 return false;
             }
             // Only the first matching row is used.
             if (m_DbPara.Reader.Read())
             {
                 m_KundenKürzel = m_DbPara.Reader[0].ToString();
                 m_DbPara.Reader.Close();
             }
             else
             {
                 AusFehler = "kann Kundenkürzel nicht in Parameter.mdb finden";
                 return false;
             }

             // Keeps only letters, digits and underscores, because the identifier becomes part of
             // a schema name; "AB-1 x" becomes "AB1x".
             string kundenKürzelSql = new string((m_KundenKürzel ?? "").Where(ch => char.IsLetterOrDigit(ch) || ch == '_').ToArray());

             sql = string.Format(@"
SELECT
 Wert, Schluessel
FROM
 {0}_Fachschalen_Para.T_Kanal_Referenz_cvKanal
WHERE
 Thema = 'Material'
", kundenKürzelSql);

             erfolg = m_DB.SQLAbfrage(sql);
             if (!erfolg)
             {
                 return false;
             }

             // Key and value are swapped relative to the SELECT order: column 1 is the key, column
             // 0 the value.
             while (m_DB.Reader.Read())
             {
                 string wert = m_DB.Reader[0].ToString();
                 string schluessel = m_DB.Reader[1].ToString();
                 m_MaterialMap[schluessel] = wert;
             }
             m_DB.Reader.Close();

             return true;
         }

        /// <summary>
        /// Returns true without changes when not in write mode or when the dialog is cancelled. It
        /// returns false on setup or selection errors and otherwise passes on the result of the
        /// correction.
        /// </summary>
        public bool Ausfuehren()
        {
            bool istOk = false;

            // Checked before Init, so read mode never touches the databases.
            if (m_FormHaupt.m_ModusAktuell != Modus.Schreiben)
            {
                MeldungsFenster.Zeigen("Funktion nur im Schreibmodus ausführbar!");
                return true;
            }

            if (!Init())
                return false;

            if (m_FormHaupt.m_DataGrid.SelectedRows.Count == 0)
            {
                MeldungsFenster.Zeigen("keine Objekte gewählt!");
                return false;
            }

            // Wert im ENum-vector
            string s = "ENum";
            int ZBilderSp = Sonderfunktionen.SpaltenIndex(m_FormHaupt, s, true);
            if (ZBilderSp == -1)
            {
                MeldungsFenster.Zeigen(string.Format("kann Spalte '{0}' nicht finden!", s));
                return false;
            }


            List<string> idListe = new List<string>();
            // Rows whose ENum cell is empty are skipped rather than rejected.
            foreach (DataGridViewRow r in m_FormHaupt.m_DataGrid.SelectedRows)
            {
                if (r.Cells[ZBilderSp].Value.ToString() != "")
                {
                    idListe.Add(r.Cells[ZBilderSp].Value.ToString());
                }
            }
            if (idListe.Count == 0)
            {
                MeldungsFenster.Zeigen("keine editierbaren Objekte ausgewählt!");
                return false;
            }

            // After OK, m_AttributeMapAus holds the attribute names and values to write.
            FormPrjKanalGrafikAttributeEditieren f = new FormPrjKanalGrafikAttributeEditieren();
            f.m_FormHauptEin = m_FormHaupt;
            f.m_DbParaEin = m_DbPara;
            f.m_ObjektTypEin = m_ObjektTyp;
            if (f.ShowDialog() != DialogResult.OK)
            {
                return true;
            }

            // The finally block closes the wait form on every exit from here, including the early
            // returns inside the switch statements.
            try
            {
                m_FormHaupt.SplashScreenManager.ShowWaitForm();
                m_FormHaupt.SplashScreenManager.SetWaitFormCaption("Editiere Grafikattribute");
                m_FormHaupt.SplashScreenManager.SetWaitFormDescription(String.Empty);

                List<StammDatum> stammdatenListe = new List<StammDatum>();
                
                foreach (string id in idListe)
                {
                    // One Objekt per ENum, shared by all StammDatum entries built for it.
                    Objekt obj = new Objekt();
                    ObjektTyp t = m_ObjektTyp;
                    switch (t)
                    {
                        case ObjektTyp.Schacht:
                            obj.Typ = eObjektTyp.Schacht;
                            break;

                        case ObjektTyp.Schachtdeckel:                            
                            obj.Typ = eObjektTyp.Schachtdeckel;
                            break;

                        case ObjektTyp.Haltung:
                            obj.Typ = eObjektTyp.Haltung;
                            break;

                        case ObjektTyp.Leitungspunkt:
                            obj.Typ = eObjektTyp.Leitungspunkt;
                            break;

                        case ObjektTyp.Leitung:
                            obj.Typ = eObjektTyp.Leitung;
                            break;

                        // Schachtbauwerk lands here, so the method returns false before anything
                        // is written.
                        default:
                            MeldungsFenster.Zeigen("dieser Objekttyp wird derzeit nicht unterstützt!");
                            return false;
                    }
                    // Throws FormatException if the ENum cell is not an integer.
                    obj.ENum = Convert.ToInt32(id);
                    foreach (KeyValuePair<string, string> kv in f.m_AttributeMapAus)
                    {
                        StammDatum stamm = new StammDatum();
                        stamm.Obj = obj;
                        stamm.AttributName = kv.Key;
                        stamm.AttributWert = kv.Value;

                        // The dialog value is treated as a key; with a map entry "B" → "Beton",
                        // "B" is written as "Beton". Values without an entry pass through
                        // unchanged.
                        if (stamm.AttributName == "Material" && m_MaterialMap.ContainsKey(stamm.AttributWert))
                            stamm.AttributWert = m_MaterialMap[stamm.AttributWert];

                        stammdatenListe.Add(stamm);
                    }
                }
                string tabName = "";
                ObjektTyp typ = m_ObjektTyp;
                // Uses the same cases as the switch above, so any type that passes the first
                // switch also gets a table name here.
                switch (typ)
                {
                    case ObjektTyp.Schacht:
                        tabName = "MV_GRAFIK_SCHAECHTE";
                        break;

                    case ObjektTyp.Schachtdeckel:
                        tabName = "MV_GRAFIK_SCHACHTDECKEL";
                        break;

                    case ObjektTyp.Haltung:
                        tabName = "MV_GRAFIK_HALTUNGEN";
                        break;

                    case ObjektTyp.Leitungspunkt:
                        tabName = "MV_GRAFIK_LEITUNGPUNKTE";
                        break;

                    case ObjektTyp.Leitung:
                        tabName = "MV_GRAFIK_LEITUNGEN";
                        break;

                    default:
                        MeldungsFenster.Zeigen("dieser Objekttyp wird derzeit nicht unterstützt!");
                        return false;
                }

                StammdatenKorrigieren korrigiereDaten = new StammdatenKorrigieren(stammdatenListe, m_FormHaupt);
                istOk = korrigiereDaten.Ausfuehren(tabName, true);
                if (!istOk)
                {
                    // AusFehler takes the corrector's status text on failure.
                    AusFehler = korrigiereDaten.AusStatus;
                }

                // The grid is reloaded whether or not the correction succeeded.
                m_FormHaupt.DataGridFuellen("", true);
            }
            finally
            {
                // Checks visibility so that CloseWaitForm is not called when the wait form was
                // never shown.
                if (m_FormHaupt.SplashScreenManager != null &&
                    m_FormHaupt.SplashScreenManager.IsSplashFormVisible)
                {
                    m_FormHaupt.SplashScreenManager.CloseWaitForm();
                } 
            }

            return istOk;
        }

        private void Schliessen()
        {
        }

        public void Dispose()
        {
            Schliessen();
        }

        ~Editieren()
        {
            Dispose();
        }


    }
}
