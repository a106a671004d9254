/*
 * Builds the drawing elements of a named sheet frame from an OLE DB database whose path is given
 * to the constructor. Ausgeben connects once, finds the top-left corner of the frame's viewport
 * polygon, then Init reads all points, inner rings, polygons, polylines and texts of that frame
 * into maps keyed by element number, converting each coordinate relative to that corner. A final
 * query lists the frame's elements in display order, and Ausgeben looks each one up in those maps
 * to fill the output list. Every step reports failure through a false return and AusStatus; the
 * nested classes carry the element data handed to callers.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;

namespace syvaVio.LORBEVEL.Online_Planauskunft
{
    /// <summary>
    /// Holds one database connection and the per-frame maps; Ausgeben is the only public entry
    /// point.
    /// </summary>
    public class BlattrahmenGrafik : IDisposable
    {
        private bool _disposed;
        /// <summary>
        /// Starts as "ok" and takes the database message or a local message whenever a step returns
        /// false.
        /// </summary>
        public string AusStatus { get; set; }
        private string m_BlattrahmenName;
        /// <summary>
        /// Outer point lists per element number, already in sheet coordinates and in LfdNr order.
        /// </summary>
        private Dictionary<int, List<SYVELIO.Punkt> > m_PunkteMap = new Dictionary<int, List<SYVELIO.Punkt> >();
        /// <summary>
        /// Inner ring points keyed by "ENum.UmringNr", for example "12.1" for the first hole of
        /// element 12.
        /// </summary>
        private Dictionary<string, List<SYVELIO.Punkt> > m_PunkteInnenMap = new Dictionary<string, List<SYVELIO.Punkt> >();
        private Dictionary<int, CPolylinie> m_PolylinienMap   = new Dictionary<int, CPolylinie>();
        private Dictionary<int, CPolygon>   m_PolygonMap      = new Dictionary<int, CPolygon>();
        private Dictionary<int, CText>      m_TextMap         = new Dictionary<int, CText>();
        /// <summary>
        /// Shared by every query of this instance; each query replaces the reader it exposes, so
        /// readers are used one after another, never nested.
        /// </summary>
        private SYVELIO.DB m_DbDALSAREXBlattrahmen                     = new SYVELIO.DB();
        private string m_DALSAREXBlattrahmenPfadEin;
        /// <summary>
        /// Reference corner that every coordinate is transformed against; it must be set before
        /// Init runs.
        /// </summary>
        private SYVELIO.Punkt m_PAussenObenLinks;
        /// <summary>
        /// Once true, InitDb skips connecting again for this instance.
        /// </summary>
        private bool   m_DALSAREXBlattrahmenVerbunden;

        public BlattrahmenGrafik(string DALSAREXBlattrahmenPfadEin)
        {
            m_DALSAREXBlattrahmenPfadEin = DALSAREXBlattrahmenPfadEin;
            AusStatus = "ok";
        }

        /// <summary>
        /// Doubles single quotes so a name can sit inside a SQL string literal, e.g. O'Brien
        /// becomes O''Brien; null stays null.
        /// </summary>
        private static string SqlText(string wert)
        {
            return wert?.Replace("'", "''");
        }

        /// <summary>
        /// Returns true and the ordered element list, or false with AusStatus set and a list
        /// holding nothing or only what was added before the failure.
        /// </summary>
        public bool Ausgeben(string                         BlattrahmenNameEin
                            , out List<CElement>            ElementListeAus)
        {
            // Order matters: the connection must exist first, the corner must be known before Init
            // transforms points, and the maps must be filled before the ordered query looks
            // elements up.
            m_BlattrahmenName = BlattrahmenNameEin;
            ElementListeAus = new List<CElement>();

            //verbinden
            if (!InitDb())
            {
                return false;
            }
            
            //Fensterinfos holen
            if (!BlattRahmenInfoBerechnen(BlattrahmenNameEin, out m_PAussenObenLinks))
            {
                return false;
            }

            if (!Init())
            {
                return false;
            }

            string sql;
           
            // The RIGHT JOINs keep every element of the frame even when its layer or type has no
            // display-order entry; sorting is by layer order first, then element type order.
            sql = $@"
SELECT 
 T_Ebenen.Name as Blattrahmen,
 T_Elemente.ENum,
 T_Elemente.Layer,
 T_Elemente.Objekttyp as ElementTyp,
 [T__Online-Planauskunft_Anzeigereihenfolge_Layer].Anzeigereihenfolge as AR_Layer,
 [T__Online-Planauskunft_Anzeigereihenfolge_Elementtyp].Anzeigereihenfolge as AR_ElementTyp

FROM 
 [T__Online-Planauskunft_Anzeigereihenfolge_Layer] 
   RIGHT JOIN ([T__Online-Planauskunft_Anzeigereihenfolge_Elementtyp] 
    RIGHT JOIN 
    (T_Ebenen INNER JOIN T_Elemente ON T_Ebenen.Id = T_Elemente.Id_Ebene) ON [T__Online-Planauskunft_Anzeigereihenfolge_Elementtyp].Wert = T_Elemente.Objekttyp) ON [T__Online-Planauskunft_Anzeigereihenfolge_Layer].Wert = T_Elemente.Layer

WHERE
 T_Ebenen.Name = '{SqlText(BlattrahmenNameEin)}'
 
 ORDER BY
 [T__Online-Planauskunft_Anzeigereihenfolge_Layer].Anzeigereihenfolge,
 [T__Online-Planauskunft_Anzeigereihenfolge_Elementtyp].Anzeigereihenfolge
";

            if (!m_DbDALSAREXBlattrahmen.SQLAbfrage(sql))
            {
                AusStatus = m_DbDALSAREXBlattrahmen.AusStatus;
                return false;
            }

            int      ENum;
            string   ElementTyp;

            OleDbDataReader reader = m_DbDALSAREXBlattrahmen.Reader;
            // Elements of any type other than Polygon, Polylinie or Text are skipped.
            while (reader.Read()) 
            {
                ENum        = Convert.ToInt32(reader["ENum"]);
                ElementTyp  = Convert.ToString(reader["ElementTyp"]); 
                
                if (ElementTyp == "Polygon")
                {
                    // The dictionary indexer throws KeyNotFoundException if an element listed here
                    // has no row in the matching geometry table.
                    ElementListeAus.Add(m_PolygonMap[ENum]);
                }
                else if (ElementTyp == "Polylinie")
                {
                    ElementListeAus.Add(m_PolylinienMap[ENum]);
                }
                else if (ElementTyp == "Text")
                {
                    ElementListeAus.Add(m_TextMap[ENum]);
                }
            }

            reader.Close();

            return true;
        }

        /// <summary>
        /// Fills the four maps for m_BlattrahmenName; each query reads fully and closes its reader
        /// before the next one starts.
        /// </summary>
        private bool Init()
        {
            //punkte lesen
            string sql = $@"
SELECT
 p.enum,
 p.rechts as x,
 p.hoch as y,
 p.LfdNr

 FROM
  (T_Ebenen eb
   INNER JOIN T_Elemente e
    ON e.id_ebene = eb.id)
   INNER JOIN T_Punkte p
    ON p.enum = e.enum
    

WHERE
 eb.Name = '{SqlText(m_BlattrahmenName)}'
 
 ORDER BY
  p.enum,
  p.LfdNr
";

            if (!m_DbDALSAREXBlattrahmen.SQLAbfrage(sql))
            {
                AusStatus = m_DbDALSAREXBlattrahmen.AusStatus;
                return false;
            }

            // Rows arrive sorted by enum and LfdNr, so a change of enum marks the end of one
            // element's point list.
            int     ENumNeu;  //zum überwachen der eNum belegung
            int     ENum = -1;

            double  x;
            double  y;

            List<SYVELIO.Punkt> liste = new List<SYVELIO.Punkt>();

            OleDbDataReader reader = m_DbDALSAREXBlattrahmen.Reader;
            while (reader.Read()) 
            {
                ENumNeu = Convert.ToInt32(reader[0]);
                x = Convert.ToDouble(reader[1]);
                y = Convert.ToDouble(reader[2]);

                // Flushes the finished list when the element number changes, e.g. rows for enum 5,
                // 5, 7 store two points under 5 before 7 starts.
                if (ENumNeu != ENum && liste.Count > 0)
                {
                    m_PunkteMap[ENum] = liste;
                    liste = new List<SYVELIO.Punkt>();
                }

                // Points are stored already transformed relative to the viewport's top-left
                // corner.
                liste.Add(BlattSchnitteBerechnen.TransBlattKoo(new SYVELIO.Punkt(x, y), m_PAussenObenLinks));

                ENum = ENumNeu;
            }
            reader.Close();

            // The last element has no following change of enum, so it is stored after the loop.
            if (liste.Count > 0)
            {
                m_PunkteMap[ENum] = liste;
                liste = new List<SYVELIO.Punkt>();
            }

            //innenpunkte
            sql = $@"
SELECT
 p.enum,
 p.UmringNr,
 p.rechts,
 p.hoch,
 p.LfdNr

 FROM
  (T_Ebenen eb
   INNER JOIN T_Elemente e
    ON e.id_ebene = eb.id)
   INNER JOIN T_Punkte_Innenliegende_Flaechen p
    ON p.enum = e.enum
    

WHERE
 eb.Name = '{SqlText(m_BlattrahmenName)}'
 
 ORDER BY
  p.enum,
  p.UmringNr,
  p.LfdNr
";

            if (!m_DbDALSAREXBlattrahmen.SQLAbfrage(sql))
            {
                AusStatus = m_DbDALSAREXBlattrahmen.AusStatus;
                return false;
            }

            // Reset for the inner-ring pass; a ring ends when either the element number or the
            // ring number changes.
            ENum = -1;
            int     UmringNr    = 0;
            int     UmringNrAlt = -1;
            liste = new List<SYVELIO.Punkt>();

            reader = m_DbDALSAREXBlattrahmen.Reader;
            while (reader.Read()) 
            {
                ENumNeu     = Convert.ToInt32(reader[0]);
                UmringNr    = Convert.ToInt32(reader[1]);
                x           = Convert.ToDouble(reader[2]);
                y           = Convert.ToDouble(reader[3]);

                if (ENumNeu != ENum || UmringNr != UmringNrAlt)
                {
                    if (liste.Count > 0)
                    {
                        // The key uses the previous row's values, since those describe the list
                        // just completed.
                        m_PunkteInnenMap[$"{ENum}.{UmringNrAlt}"] = liste;
                        liste = new List<SYVELIO.Punkt>();
                    }
                }

                liste.Add(BlattSchnitteBerechnen.TransBlattKoo(new SYVELIO.Punkt(x, y), m_PAussenObenLinks));

                ENum        = ENumNeu;
                UmringNrAlt = UmringNr;
            }
            reader.Close();

            if (liste.Count > 0)
            {
                m_PunkteInnenMap[$"{ENum}.{UmringNrAlt}"] = liste;
                liste = new List<SYVELIO.Punkt>();
            }

            //poly
            sql = $@"
SELECT
 p.enum,
 p.ForegroundColor,
 p.color,
 e.Layer

 FROM
  (T_Ebenen eb
   INNER JOIN T_Elemente e
    ON e.id_ebene = eb.id)
   INNER JOIN T_Polygon p
    ON p.enum = e.enum
    

WHERE
 eb.Name = '{SqlText(m_BlattrahmenName)}'
 
 ORDER BY
  p.enum
";

            if (!m_DbDALSAREXBlattrahmen.SQLAbfrage(sql))
            {
                AusStatus = m_DbDALSAREXBlattrahmen.AusStatus;
                return false;
            }

            reader = m_DbDALSAREXBlattrahmen.Reader;
            while (reader.Read()) 
            {
                CPolygon polygon = new CPolygon();
                polygon.ENum            = Convert.ToInt32(reader[0]);
                polygon.Farbe           = Convert.ToString(reader[1]);
                polygon.FarbeUmring     = Convert.ToString(reader[2]);
                polygon.Layer           = Convert.ToString(reader[3]);
                // Polygons need an outer point list; a polygon with no points throws here.
                polygon.UmringAussen.PunktListe = m_PunkteMap[polygon.ENum];

                // Inner rings are taken from number 1 upward and the search stops at the first
                // missing number, so with rings 1 and 3 only ring 1 is attached.
                int InnenUmringNr = 1;
                while (true)
                {
                    string key = $"{polygon.ENum}.{InnenUmringNr}";
                    if (!m_PunkteInnenMap.ContainsKey(key))
                    {
                        break;
                    }

                    CUmring umring = new CUmring();
                    umring.PunktListe = m_PunkteInnenMap[key];
                    polygon.UmringInnenListe.Add(umring);
                    InnenUmringNr += 1;
                }

                m_PolygonMap[polygon.ENum] = polygon;
            }

            reader.Close();

            //polylinie
            sql = $@"
SELECT
 p.enum,
 p.LineStyle,
 p.Thickness,
 p.Color,
 e.Layer

 FROM
  (T_Ebenen eb
   INNER JOIN T_Elemente e
    ON e.id_ebene = eb.id)
   INNER JOIN T_Polylinie p
    ON p.enum = e.enum
    

WHERE
 eb.Name = '{SqlText(m_BlattrahmenName)}'
 
 ORDER BY
  p.enum
";

            if (!m_DbDALSAREXBlattrahmen.SQLAbfrage(sql))
            {
                AusStatus = m_DbDALSAREXBlattrahmen.AusStatus;
                return false;
            }

            reader = m_DbDALSAREXBlattrahmen.Reader;
            while (reader.Read()) 
            {
                CPolylinie polylinie = new CPolylinie();
                polylinie.ENum          = Convert.ToInt32(reader[0]);
                polylinie.LineStyle     = Convert.ToString(reader[1]);
                polylinie.Thickness     = Convert.ToString(reader[2]);
                polylinie.Farbe         = Convert.ToString(reader[3]);
                polylinie.Layer         = Convert.ToString(reader[4]);
                // Polylines share the same outer point map as polygon outlines.
                polylinie.PunktListe    = m_PunkteMap[polylinie.ENum];

                m_PolylinienMap[polylinie.ENum] = polylinie;
            }

            reader.Close();

            //text
            sql = $@"
SELECT
 t.enum,
 t.rechts,
 t.hoch,
 t.sizex,
 t.text,
 t.foregroundColor,
 e.Layer

 FROM
  (T_Ebenen eb
   INNER JOIN T_Elemente e
    ON e.id_ebene = eb.id)
   INNER JOIN T_Text t
    ON t.enum = e.enum
    

WHERE
 eb.Name = '{SqlText(m_BlattrahmenName)}'
 
 ORDER BY
  t.enum
";

            if (!m_DbDALSAREXBlattrahmen.SQLAbfrage(sql))
            {
                AusStatus = m_DbDALSAREXBlattrahmen.AusStatus;
                return false;
            }

            reader = m_DbDALSAREXBlattrahmen.Reader;
            while (reader.Read()) 
            {
                CText text = new CText();
                text.ENum               = Convert.ToInt32(reader[0]);
                x                       = Convert.ToDouble(reader[1]);
                y                       = Convert.ToDouble(reader[2]);
                text.P                  = BlattSchnitteBerechnen.TransBlattKoo(new SYVELIO.Punkt(x, y), m_PAussenObenLinks); ;
                // The sizex column is used as the text height.
                text.TextHöhe           = Convert.ToDouble(reader[3]);
                text.TextInhalt         = Convert.ToString(reader[4]);
                text.Farbe              = Convert.ToString(reader[5]);
                text.Layer              = Convert.ToString(reader[6]);

                // Entries are keyed by element number and overwrite any earlier entry with the
                // same number on this instance.
                m_TextMap[text.ENum] = text;
            }

            reader.Close();

            return true;
        }

        /// <summary>
        /// One closed ring of points, used for a polygon outline and for each of its holes.
        /// </summary>
        public class CUmring
        {
            public List<SYVELIO.Punkt>              PunktListe;
        }

        /// <summary>
        /// Common fields of every output element; GeometrieTyp is set by each subclass constructor
        /// so callers can switch on it.
        /// </summary>
        public class CElement
        {
            public int      ENum;
            public string   Farbe;
            public string   Layer;
            public eGeometrieTyp GeometrieTyp;
        }

        public class CPunkt: CElement
        {
            public SYVELIO.Punkt P;

            public CPunkt()
            {
                GeometrieTyp = eGeometrieTyp.Punkt;
            }
        }

        public class CText: CElement
        {
            public double      TextHöhe;
            public string      TextInhalt;
            public SYVELIO.Punkt   P;

            public CText()
            {
                GeometrieTyp = eGeometrieTyp.Text;
            }
        }  

        public class CPolylinie: CElement
        {
            public string               LineStyle;
            public string               Thickness;
            public List<SYVELIO.Punkt>      PunktListe;

            public CPolylinie()
            {
                GeometrieTyp = eGeometrieTyp.Polylinie;
            }
        }

        public class CPolygon: CElement
        {
            /// <summary>
            /// Both ring members are created with the polygon, so Init can assign to UmringAussen
            /// and add holes without null checks.
            /// </summary>
            public CUmring          UmringAussen        = new CUmring();
            public string           FarbeUmring;
            public List<CUmring>    UmringInnenListe    = new List<CUmring>();

            public CPolygon()
            {
                GeometrieTyp = eGeometrieTyp.Polygon;
            }
        }

        /// <summary>
        /// Kind of output element; the explicit values fix the numbers should they be stored or
        /// compared.
        /// </summary>
        public enum eGeometrieTyp
        {
            Punkt    = 0,
            Text     = 1,
            Polylinie= 2,
            Polygon  = 3
        }

        /// <summary>
        /// Connects only on the first call; later calls return true without touching the
        /// connection.
        /// </summary>
        private bool InitDb()
        {
            if (!m_DALSAREXBlattrahmenVerbunden)
            {

                string sProvider;
                string sVerbindung;

                SYVELIO.OleDbDienste.GibJetOleDbProvider(out sProvider);
                // Builds the Jet provider connection string with the Admin user and the
                // constructor's file path as data source.
                sVerbindung = sProvider + ";User ID=Admin;OLE DB Services=-2;" + "Data Source=" + m_DALSAREXBlattrahmenPfadEin + "";

                m_DbDALSAREXBlattrahmen.FehlerMeldungAusgeben = false;

                if (!m_DbDALSAREXBlattrahmen.Verbinden(sVerbindung))
                {
                    AusStatus = m_DbDALSAREXBlattrahmen.AusStatus;
                    return false;
                }  
            }

            // Reached only after a successful connect or when already connected.
            m_DALSAREXBlattrahmenVerbunden = true;

            return true;
        }

        /// <summary>
        /// Finds the top-left corner of the frame's viewport: all points of polygons on layer
        /// 'Ansichtsfenster' form a bounding box.
        /// </summary>
        private bool BlattRahmenInfoBerechnen(string           BlattrahmenNameEin
                                              , out SYVELIO.Punkt  PAussenObenLinksAus)
        {
            PAussenObenLinksAus = new SYVELIO.Punkt();

            double x_min, x_max, y_min, y_max;

            // An aggregate query always returns one row; with no matching points its values are
            // NULL.
            string sql = $@"
SELECT
 min(p.Rechts) as x_min,
 max(p.Rechts) as x_max,
 min(p.Hoch)   as y_min,
 max(p.Hoch)   as y_max

 FROM
  (T_Ebenen eb
   INNER JOIN T_Elemente e
    ON e.id_ebene = eb.id)
   INNER JOIN T_Punkte p
    ON p.enum = e.enum
    

WHERE
 eb.Name = '{SqlText(BlattrahmenNameEin)}'
 AND e.Layer = 'Ansichtsfenster'
 AND e.Objekttyp = 'Polygon'

";
            if (!m_DbDALSAREXBlattrahmen.SQLAbfrage(sql))
            {
                AusStatus = m_DbDALSAREXBlattrahmen.AusStatus;
                return false;
            }

            // A NULL first column means no viewport polygon was found, which is reported as
            // failure.
            if (m_DbDALSAREXBlattrahmen.Reader.Read() && !m_DbDALSAREXBlattrahmen.Reader.IsDBNull(0))
            {
                x_min = Convert.ToDouble(m_DbDALSAREXBlattrahmen.Reader[0]);
                x_max = Convert.ToDouble(m_DbDALSAREXBlattrahmen.Reader[1]);
                y_min = Convert.ToDouble(m_DbDALSAREXBlattrahmen.Reader[2]);
                y_max = Convert.ToDouble(m_DbDALSAREXBlattrahmen.Reader[3]);

                // Top-left takes the smallest x and the largest y, e.g. x from 100 to 300 and y
                // from 50 to 250 give (100, 250).
                PAussenObenLinksAus = new SYVELIO.Punkt(x_min, y_max);
            }
            else
            {
                AusStatus = $"kann keinen äußeren Rahmen auf Layer 'Ansichtsfenster' finden";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs the dispose logic and keeps the finalizer from running for this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only sets the disposed flag; repeated calls do nothing more.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                _disposed = true;
            }
        }
    }
}
