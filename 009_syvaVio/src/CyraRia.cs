/*
 * Writes the graphic elements of one SDF name into database tables and removes them again, using
 * the open connection of a DBFactory. Every statement goes through Befehl, which binds the
 * arguments as positional parameters p0, p1 and so on and attaches the factory's transaction.
 * Every public write runs its steps inside Ausfuehren, so failures come back as false with the
 * message in AusStatus. A new element first gets a T_Elemente row with a fresh ENum, and its
 * point, ring and descriptor rows are keyed by the SDF name and that ENum.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using NetTopologySuite.Geometries;

namespace SYVELIO
{
    /// <summary>
    /// Schreibt CyraRia-Grafikelemente (MPolygon, Polylinie, Symbol, Deskriptor) in das Grafikschema einer Datenbank
    /// und löscht sie wieder. Tabellen: T_Elemente (ENum, SDFName, Typ, Layer, Block), T_POLY_PKT (Polylinienpunkte),
    /// T_MY_Umringe/T_MY_PKTE (Umringe und Punkte der MPolygone), T_FY_Pkte (Symbolpunkt), T_Deskriptor (Deskriptoren).
    /// </summary>
    public class CyraRia
    {
        private readonly DBFactory m_DB;
        private readonly string m_SDFName;

        /// <summary>
        /// Holds the message of the last failure; a later successful call does not clear it, so
        /// read it only after a false result.
        /// </summary>
        public string AusStatus { get; set; } = "";

        public CyraRia(DBFactory DBEin, string SDFNameEin)
        {
            m_DB = DBEin;
            m_SDFName = SDFNameEin;
        }

        /// <summary>
        /// prüft die Verbindung und das Grafikschema
        /// </summary>
        public bool Init()
        {
            // Fails without querying the database when the factory, its connection or the open
            // state is missing, or when no SDF name is set, since every statement filters on that
            // name.
            if (m_DB == null || m_DB.Verbindung == null || m_DB.Verbindung.State != System.Data.ConnectionState.Open)
            {
                AusStatus = "keine Verbindung zur Grafikdatenbank";
                return false;
            }
            if (string.IsNullOrEmpty(m_SDFName))
            {
                AusStatus = "kein SDF-Name angegeben";
                return false;
            }
            try
            {
                // The count itself is discarded; the query only shows that T_Elemente can be read
                // for this name, and any error becomes the status text.
                Wert("SELECT COUNT(*) FROM T_Elemente WHERE SDFName = :p0", m_SDFName);
                return true;
            }
            catch (Exception ex)
            {
                AusStatus = "Grafikschema nicht lesbar: " + ex.Message;
                return false;
            }
        }

        private DbCommand Befehl(string SQL, object[] Werte)
        {
            DbCommand cmd = m_DB.Verbindung.CreateCommand();
            cmd.Transaction = m_DB.Transaktion();
            cmd.CommandText = SQL;
            // Value i is bound as parameter "p" + i to match the :p0, :p1 placeholders, so the
            // order of Werte must follow the placeholder numbers; a null value is stored as
            // DBNull.
            for (int i = 0; i < Werte.Length; i++)
            {
                DbParameter p = cmd.CreateParameter();
                p.ParameterName = "p" + i;
                p.Value = Werte[i] ?? DBNull.Value;
                cmd.Parameters.Add(p);
            }
            return cmd;
        }

        private object Wert(string SQL, params object[] Werte)
        {
            using (DbCommand cmd = Befehl(SQL, Werte))
                return cmd.ExecuteScalar();
        }

        private void Aktion(string SQL, params object[] Werte)
        {
            using (DbCommand cmd = Befehl(SQL, Werte))
                cmd.ExecuteNonQuery();
        }

        private int NeueENum()
        {
            object Max = Wert("SELECT MAX(ENum) FROM T_Elemente WHERE SDFName = :p0", m_SDFName);
            // When this SDF name has no element yet, the result is 1; otherwise it is the highest
            // number plus one, so a maximum of 17 gives 18. Numbers are counted separately for
            // each SDF name.
            return (Max == null || Max == DBNull.Value) ? 1 : Convert.ToInt32(Max) + 1;
        }

        private bool ElementAnlegen(string TypEin, string LayerEin, string BlockEin, ref int ENumAus)
        {
            ENumAus = NeueENum();
            Aktion("INSERT INTO T_Elemente (ENum, SDFName, Typ, Layer, Block) VALUES (:p0, :p1, :p2, :p3, :p4)",
                ENumAus, m_SDFName, TypEin, LayerEin, BlockEin);
            return true;
        }

        /// <summary>
        /// Runs one write step and turns any exception into false, with its message in AusStatus;
        /// rows inserted before the exception are not removed here.
        /// </summary>
        private bool Ausfuehren(Func<bool> Schritt)
        {
            try
            {
                return Schritt();
            }
            catch (Exception ex)
            {
                AusStatus = ex.Message;
                return false;
            }
        }

        public bool MPolygonSchreiben(Geometry GeometrieEin, string LayerEin, ref int ENumAus)
        {
            // ENum lives outside the lambda so that ENumAus receives the new number even when a
            // later insert fails; it stays 0 when the geometry type is rejected.
            int ENum = 0;
            bool ok = Ausfuehren(() =>
            {
                List<Polygon> Polygone = new List<Polygon>();
                if (GeometrieEin is Polygon p)
                    Polygone.Add(p);
                else if (GeometrieEin is MultiPolygon mp)
                    for (int i = 0; i < mp.NumGeometries; i++)
                        Polygone.Add((Polygon)mp.GetGeometryN(i));
                else
                {
                    AusStatus = "MPolygon braucht Polygon oder MultiPolygon";
                    return false;
                }

                ElementAnlegen("MPOLYGON", LayerEin, null, ref ENum);
                // Ring numbers start at 1 and run on across all polygons of a MultiPolygon. For
                // two polygons where the first has one hole, the rings are 1 (outer, Insel 0), 2
                // (hole, Insel 1) and 3 (outer, Insel 0).
                int UmringNr = 0;
                foreach (Polygon Poly in Polygone)
                {
                    List<LineString> Umringe = new List<LineString> { Poly.ExteriorRing };
                    Umringe.AddRange(Poly.InteriorRings);
                    for (int u = 0; u < Umringe.Count; u++)
                    {
                        UmringNr++;
                        Aktion("INSERT INTO T_MY_Umringe (SDFName, ENum, UmringNr, Insel) VALUES (:p0, :p1, :p2, :p3)",
                            m_SDFName, ENum, UmringNr, u > 0 ? 1 : 0);
                        // Points are numbered from 1 within each ring; NetTopologySuite rings are
                        // closed, so the last stored point repeats the first.
                        Coordinate[] Pkte = Umringe[u].Coordinates;
                        for (int n = 0; n < Pkte.Length; n++)
                            Aktion("INSERT INTO T_MY_PKTE (SDFName, ENum, UmringNr, Nr, X, Y) VALUES (:p0, :p1, :p2, :p3, :p4, :p5)",
                                m_SDFName, ENum, UmringNr, n + 1, Pkte[n].X, Pkte[n].Y);
                    }
                }
                return true;
            });
            ENumAus = ENum;
            return ok;
        }

        public bool PolylinieSchreiben(Geometry GeometrieEin, string LayerEin, ref int ENumAus)
        {
            int ENum = 0;
            bool ok = Ausfuehren(() =>
            {
                // Only a LineString is accepted here; a LinearRing also passes because it derives
                // from LineString.
                if (!(GeometrieEin is LineString Linie))
                {
                    AusStatus = "Polylinie braucht LineString";
                    return false;
                }
                ElementAnlegen("POLYLINIE", LayerEin, null, ref ENum);
                Coordinate[] Pkte = Linie.Coordinates;
                for (int n = 0; n < Pkte.Length; n++)
                    Aktion("INSERT INTO T_POLY_PKT (SDFName, ENum, Nr, X, Y) VALUES (:p0, :p1, :p2, :p3, :p4)",
                        m_SDFName, ENum, n + 1, Pkte[n].X, Pkte[n].Y);
                return true;
            });
            ENumAus = ENum;
            return ok;
        }

        public bool SymbolSchreiben(Geometry GeometrieEin, string LayerEin, string BlockEin, ref int ENumAus)
        {
            int ENum = 0;
            bool ok = Ausfuehren(() =>
            {
                if (!(GeometrieEin is Point Pkt))
                {
                    AusStatus = "Symbol braucht Point";
                    return false;
                }
                // A block name is stored only for symbols; polylines and MPolygons pass null.
                ElementAnlegen("SYMBOL", LayerEin, BlockEin, ref ENum);
                Aktion("INSERT INTO T_FY_Pkte (SDFName, ENum, X, Y) VALUES (:p0, :p1, :p2, :p3)",
                    m_SDFName, ENum, Pkt.X, Pkt.Y);
                return true;
            });
            ENumAus = ENum;
            return ok;
        }

        public bool DeskriptorSchreiben(int ENumEin, string DeskriptorNameEin, string DeskriptorWertEin)
        {
            return Ausfuehren(() =>
            {
                // Removing any earlier value with the same SDF name, ENum and descriptor name
                // keeps one row per name, so writing again replaces the value. The ENum is not
                // checked against T_Elemente.
                Aktion("DELETE FROM T_Deskriptor WHERE SDFName = :p0 AND ENum = :p1 AND Name = :p2", m_SDFName, ENumEin, DeskriptorNameEin);
                Aktion("INSERT INTO T_Deskriptor (SDFName, ENum, Name, Wert) VALUES (:p0, :p1, :p2, :p3)",
                    m_SDFName, ENumEin, DeskriptorNameEin, DeskriptorWertEin);
                return true;
            });
        }

        /// <summary>
        /// Layer des Elements; unbekannte Elemente lassen LayerAus unverändert
        /// </summary>
        public bool LayerNameErmitteln(int ENumEin, ref string LayerAus)
        {
            // Because the method starts from the caller's value, an unknown ENum, a null or empty
            // layer, or a failed query all return that value unchanged.
            string Layer = LayerAus;
            bool ok = Ausfuehren(() =>
            {
                object o = Wert("SELECT Layer FROM T_Elemente WHERE SDFName = :p0 AND ENum = :p1", m_SDFName, ENumEin);
                if (o != null && o != DBNull.Value && o.ToString() != "")
                    Layer = o.ToString();
                return true;
            });
            LayerAus = Layer;
            return ok;
        }

        public bool ElementLoeschen(int ENumEin)
        {
            return Ausfuehren(() =>
            {
                // Dependent tables are cleared before the T_Elemente row. If one delete fails, the
                // remaining tables are left untouched and the method returns false.
                foreach (string Tabelle in new[] { "T_Deskriptor", "T_POLY_PKT", "T_MY_PKTE", "T_MY_Umringe", "T_FY_Pkte", "T_Elemente" })
                    Aktion("DELETE FROM " + Tabelle + " WHERE SDFName = :p0 AND ENum = :p1", m_SDFName, ENumEin);
                return true;
            });
        }
    }
}
