/*
 * Reads and writes features of SDF or SQLite files through the FDO API. FdoProp carries the
 * non-geometric properties of one feature: Init fills them from a feature reader, and Werte turns
 * them into the property values of an insert. FdoDienste holds one connection at a time, opened by
 * VerbindungHerstellen or SDFErzeugen. Its Schreibe… methods build a WKT string, convert it to an
 * FGF geometry and pass it to Schreiben, while the delete methods build FDO filters on ENum.
 * Failures return false with the reason in AusStatus, and Dispose closes the connection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using OSGeo.FDO.ClientServices;
using OSGeo.FDO.Commands;
using OSGeo.FDO.Commands.Feature;
using OSGeo.FDO.Connections;
using OSGeo.FDO.Expression;
using OSGeo.FDO.Geometry;

namespace SYVELIO.FdoDienste
{
    /// <summary>
    /// Grafikeigenschaften eines Elements in der SDF (je Eigenschaft eine Spalte der Feature-Klasse)
    /// </summary>
    public class FdoProp
    {
        public string ENum = "";
        public string Thema = "";
        public string Tooltip = "";
        public string ObjektBezeichner = "";
        public string SDFName = "";
        public string DokuVwg = "";
        public string URL = "";
        public double D1 = 0;   // Drehwinkel in Grad

        /// <summary>
        /// Eigenschaften aus dem aktuellen Element eines FeatureReaders übernehmen
        /// </summary>
        public void Init(IFeatureReader FeatureReaderEin)
        {
            // Each property keeps its current value when the reader's class lacks it or the value
            // is null, so Init on a prefilled object preserves its defaults.
            ENum = Lesen(FeatureReaderEin, "ENum", ENum);
            Thema = Lesen(FeatureReaderEin, "Thema", Thema);
            Tooltip = Lesen(FeatureReaderEin, "Tooltip", Tooltip);
            ObjektBezeichner = Lesen(FeatureReaderEin, "ObjektBezeichner", ObjektBezeichner);
            SDFName = Lesen(FeatureReaderEin, "SDFName", SDFName);
            DokuVwg = Lesen(FeatureReaderEin, "DokuVwg", DokuVwg);
            URL = Lesen(FeatureReaderEin, "URL", URL);
            // D1 is read as text and parsed with invariant culture, so "12.5" gives 12.5 degrees;
            // missing or unparsable text keeps the previous angle.
            string d1 = Lesen(FeatureReaderEin, "D1", null);
            double d;
            if (d1 != null && double.TryParse(d1, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                D1 = d;
        }

        private static string Lesen(IFeatureReader rdr, string Name, string Vorgabe)
        {
            try
            {
                return rdr.IsNull(Name) ? Vorgabe : rdr.GetString(Name);
            }
            catch (Exception)
            {
                // Eigenschaft in dieser Klasse nicht vorhanden
                return Vorgabe;
            }
        }

        /// <summary>
        /// Null strings are written as empty strings, so every insert carries all eight properties;
        /// D1 is passed as a double.
        /// </summary>
        internal List<PropertyValue> Werte()
        {
            return new List<PropertyValue>
            {
                new PropertyValue("ENum", new DataValue(ENum ?? "")),
                new PropertyValue("Thema", new DataValue(Thema ?? "")),
                new PropertyValue("Tooltip", new DataValue(Tooltip ?? "")),
                new PropertyValue("ObjektBezeichner", new DataValue(ObjektBezeichner ?? "")),
                new PropertyValue("SDFName", new DataValue(SDFName ?? "")),
                new PropertyValue("DokuVwg", new DataValue(DokuVwg ?? "")),
                new PropertyValue("URL", new DataValue(URL ?? "")),
                new PropertyValue("D1", new DataValue(D1)),
            };
        }
    }

    /// <summary>
    /// SDF-Dateien (FDO) anlegen, öffnen und Grafikelemente (Polylinie, Polygon, Symbol, Text) schreiben und löschen
    /// </summary>
    public class FdoDienste : IDisposable
    {
        /// <summary>
        /// Undefiniert behaves like SDF in both the provider name and the schema name.
        /// </summary>
        public enum FdoProvider
        {
            Undefiniert = 0,
            SDF,
            SQLite
        }

        // Feature-Klassen einer neu erzeugten SDF
        private static readonly string[] m_Klassen = { "Polylinie", "Polygon", "Symbol", "Text" };

        private readonly FdoProvider m_Provider;

        /// <summary>
        /// This field is null whenever no file is open. Schreiben and Loeschen check it and report
        /// the missing connection instead of throwing.
        /// </summary>
        public IConnection m_Connection;

        public string AusStatus { get; set; } = "";

        public FdoDienste(FdoProvider FdoProviderEin = FdoProvider.Undefiniert)
        {
            m_Provider = FdoProviderEin;
        }

        /// <summary>
        /// FDO-Providername; ohne Angabe gilt SDF
        /// </summary>
        public string GibProviderName()
        {
            return m_Provider == FdoProvider.SQLite ? "OSGeo.SQLite" : "OSGeo.SDF";
        }

        /// <summary>
        /// Schemaname der Feature-Klassen: SDF "CyraRia", SQLite "Default"
        /// </summary>
        public string GibSchemaName()
        {
            return m_Provider == FdoProvider.SQLite ? "Default" : "CyraRia";
        }

        private string KlassenName(string KlasseEin)
        {
            // A name without a schema prefix gets one, so with SDF "Polygon" becomes
            // "CyraRia:Polygon" and with SQLite "Default:Polygon". A name that already contains a
            // colon is used as given.
            return KlasseEin.Contains(":") ? KlasseEin : GibSchemaName() + ":" + KlasseEin;
        }

        /// <summary>
        /// Verbindung zur SDF-Datei herstellen
        /// </summary>
        public bool VerbindungHerstellen(string SDFPfadEin, bool NurLesenEin)
        {
            try
            {
                // Any earlier connection is closed first, so one instance never holds two open
                // files.
                VerbindungSchliessen();

                // Only read-only opening requires the file to exist beforehand; in write mode a
                // missing path is passed on to the provider.
                if (NurLesenEin && !File.Exists(SDFPfadEin))
                {
                    AusStatus = string.Format("kann {0} nicht finden", SDFPfadEin);
                    return false;
                }

                m_Connection = FeatureAccessManager.GetConnectionManager().CreateConnection(GibProviderName());
                // For example, a writable plan.sdf gives "File=plan.sdf;ReadOnly=FALSE".
                m_Connection.ConnectionString = string.Format("File={0};ReadOnly={1}", SDFPfadEin, NurLesenEin ? "TRUE" : "FALSE");
                m_Connection.Open();
                return true;
            }
            catch (Exception ex)
            {
                AusStatus = string.Format("kann {0} nicht öffnen: {1}", SDFPfadEin, ex.Message);
                // Resetting to null after a failed open keeps later write and delete calls on
                // their no-connection path.
                m_Connection = null;
                return false;
            }
        }

        public void VerbindungSchliessen()
        {
            // Does nothing when no connection is open, so it can be called again after closing.
            if (m_Connection != null)
            {
                m_Connection.Close();
                m_Connection.Dispose();
                m_Connection = null;
            }
        }

        /// <summary>
        /// Neue SDF mit den Klassen Polylinie, Polygon, Symbol und Text anlegen (eine vorhandene wird ersetzt);
        /// die Verbindung bleibt offen
        /// </summary>
        public bool SDFErzeugen(string SDFPfadEin)
        {
            try
            {
                VerbindungSchliessen();
                // An existing file is deleted before reconnecting; if that fails, the method stops
                // before opening anything.
                if (File.Exists(SDFPfadEin))
                    File.Delete(SDFPfadEin);
            }
            catch (Exception ex)
            {
                AusStatus = string.Format("kann {0} nicht löschen!\n\n{1}", SDFPfadEin, ex.Message);
                return false;
            }

            if (!VerbindungHerstellen(SDFPfadEin, false))
                return false;

            // je Klasse ein Element schreiben und wieder löschen: legt Klasse und Eigenschaften an
            try
            {
                // Each class in m_Klassen gets one insert of an empty FdoProp without geometry,
                // followed by an unfiltered delete of that class, which leaves it empty. A failure
                // stops the loop and leaves the connection open.
                foreach (string Klasse in m_Klassen)
                {
                    FdoProp Leer = new FdoProp();
                    if (!Schreiben(Klasse, null, Leer))
                        return false;
                    IDelete Loeschen = (IDelete)m_Connection.CreateCommand(CommandType.CommandType_Delete);
                    Loeschen.SetFeatureClassName(KlassenName(Klasse));
                    Loeschen.Execute();
                }
            }
            catch (Exception ex)
            {
                AusStatus = string.Format("kann {0} nicht anlegen: {1}", SDFPfadEin, ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Namen der Feature-Klassen der offenen SDF
        /// </summary>
        public List<string> FeatureKlassenErmitteln()
        {
            List<string> Klassen = new List<string>();
            foreach (string Klasse in m_Klassen)
            {
                try
                {
                    // The filter "1 = 0" matches no feature, so the select only tests whether the
                    // class can be queried. Any exception, including one caused by a missing
                    // connection, counts as an absent class, and only the four names in m_Klassen
                    // are tested.
                    ISelect Sel = (ISelect)m_Connection.CreateCommand(CommandType.CommandType_Select);
                    Sel.SetFeatureClassName(KlassenName(Klasse));
                    Sel.SetFilter("1 = 0");
                    Sel.Execute().Close();
                    Klassen.Add(Klasse);
                }
                catch (Exception)
                {
                    // Klasse nicht in dieser SDF
                }
            }
            return Klassen;
        }

        public GeometryValue GeometrieAusPunkt(Punkt PunktEin)
        {
            // Invariant culture keeps a dot as decimal separator whatever the system locale, so x
            // 3.5 and y 7.25 give "POINT (3.5 7.25)".
            return GeometrieAusWkt(string.Format(CultureInfo.InvariantCulture, "POINT ({0} {1})", PunktEin.x, PunktEin.y));
        }

        private GeometryValue GeometrieAusWkt(string WktEin)
        {
            // The WKT is parsed into a geometry and stored as FGF bytes, the form FDO geometry
            // property values take; malformed WKT throws here.
            using (FgfGeometryFactory Fabrik = new FgfGeometryFactory())
                return new GeometryValue(Fabrik.GetFgf(Fabrik.CreateGeometry(WktEin)));
        }

        /// <summary>
        /// Accepts Punkt (x, y) and Komplex (X, Y) entries and joins them as "x y" pairs separated
        /// by ", ", so two points give "0 0, 1 0"; any other entry type throws ArgumentException.
        /// </summary>
        private static string Koordinaten(ArrayList PunkteEin)
        {
            StringBuilder sb = new StringBuilder();
            foreach (object o in PunkteEin)
            {
                double x, y;
                if (o is Punkt p)
                {
                    x = p.x; y = p.y;
                }
                else if (o is Komplex k)
                {
                    x = k.X; y = k.Y;
                }
                else
                    throw new ArgumentException("Punkt erwartet: " + o);
                if (sb.Length > 0)
                    sb.Append(", ");
                sb.Append(string.Format(CultureInfo.InvariantCulture, "{0} {1}", x, y));
            }
            return sb.ToString();
        }

        public bool SchreibeText(string KlasseEin, Punkt PunktEin, FdoProp PropEin)
        {
            return Schreiben(KlasseEin, GeometrieAusPunkt(PunktEin), PropEin);
        }

        public bool SchreibePolylinie(string KlasseEin, ArrayList PunkteEin, FdoProp PropEin)
        {
            // At least two points are required. An entry that is neither Punkt nor Komplex throws
            // out of this method, because Koordinaten runs outside the error handling of
            // Schreiben.
            if (PunkteEin == null || PunkteEin.Count < 2)
            {
                AusStatus = "Polylinie braucht mindestens zwei Punkte";
                return false;
            }
            return Schreiben(KlasseEin, GeometrieAusWkt("LINESTRING (" + Koordinaten(PunkteEin) + ")"), PropEin);
        }

        public bool SchreibePolygon(string KlasseEin, ArrayList PunkteEin, FdoProp PropEin)
        {
            if (PunkteEin == null || PunkteEin.Count < 3)
            {
                AusStatus = "Polygon braucht mindestens drei Punkte";
                return false;
            }
            ArrayList Ring = new ArrayList(PunkteEin);
            // Start and end are compared through their formatted text, and when they differ the
            // first point is appended to close the ring. For example, (0 0), (1 0), (1 1) becomes
            // the four-point ring "0 0, 1 0, 1 1, 0 0".
            string Erster = Koordinaten(new ArrayList { PunkteEin[0] });
            if (Koordinaten(new ArrayList { PunkteEin[PunkteEin.Count - 1] }) != Erster)
                Ring.Add(PunkteEin[0]);
            return Schreiben(KlasseEin, GeometrieAusWkt("POLYGON ((" + Koordinaten(Ring) + "))"), PropEin);
        }

        public bool SchreibeGeometrie(string KlasseEin, string WktEin, FdoProp PropEin)
        {
            GeometryValue Geometrie;
            // Unlike the other Schreibe… methods, this one catches a WKT parse error and reports
            // it in AusStatus.
            try
            {
                Geometrie = GeometrieAusWkt(WktEin);
            }
            catch (Exception ex)
            {
                AusStatus = string.Format("kann WKT nicht lesen: {0}", ex.Message);
                return false;
            }
            return Schreiben(KlasseEin, Geometrie, PropEin);
        }

        private bool Schreiben(string KlasseEin, GeometryValue GeometrieEin, FdoProp PropEin)
        {
            if (m_Connection == null)
            {
                AusStatus = "keine Verbindung zur SDF";
                return false;
            }

            try
            {
                IInsert Einfuegen = (IInsert)m_Connection.CreateCommand(CommandType.CommandType_Insert);
                Einfuegen.SetFeatureClassName(KlassenName(KlasseEin));
                // A null PropEin is written as a new FdoProp with empty strings and angle 0.
                foreach (PropertyValue pv in (PropEin ?? new FdoProp()).Werte())
                    Einfuegen.PropertyValues.Add(pv);
                // Without a geometry only the properties are inserted; SDFErzeugen relies on this
                // for its empty features.
                if (GeometrieEin != null)
                    Einfuegen.PropertyValues.Add(new PropertyValue("Geometrie", GeometrieEin));
                Einfuegen.Execute().Close();
                return true;
            }
            catch (Exception ex)
            {
                AusStatus = string.Format("kann {0} nicht schreiben: {1}", KlasseEin, ex.Message);
                return false;
            }
        }

        private bool Loeschen(string KlasseEin, string FilterEin)
        {
            if (m_Connection == null)
            {
                AusStatus = "keine Verbindung zur SDF";
                return false;
            }

            try
            {
                IDelete Del = (IDelete)m_Connection.CreateCommand(CommandType.CommandType_Delete);
                Del.SetFeatureClassName(KlassenName(KlasseEin));
                Del.SetFilter(FilterEin);
                Del.Execute();
                return true;
            }
            catch (Exception ex)
            {
                AusStatus = string.Format("kann aus {0} nicht löschen: {1}", KlasseEin, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Element mit der ENum löschen; fgMitTeilenEin: auch die Teile "ENum.n"
        /// </summary>
        public bool ObjektLoeschen(string KlasseEin, int ENumEin, bool fgMitTeilenEin)
        {
            // ENum is compared as text. For 42 with parts the filter is "ENum = '42' OR ENum LIKE
            // '42.%'", which matches "42" and "42.3" but not "420".
            string Filter = string.Format("ENum = '{0}'", ENumEin);
            if (fgMitTeilenEin)
                Filter += string.Format(" OR ENum LIKE '{0}.%'", ENumEin);
            return Loeschen(KlasseEin, Filter);
        }

        /// <summary>
        /// alle Elemente einer Gruppierung (ENum und Teile "ENum.n") in allen Klassen der SDF löschen
        /// </summary>
        public bool ObjekteGruppierungLoeschen(string KlasseEin, int ENumEin)
        {
            // The given class is added when the probe of m_Klassen does not list it, so it is
            // still cleared. The loop stops at the first failed delete, and classes already
            // processed stay deleted.
            List<string> Klassen = FeatureKlassenErmitteln();
            if (!Klassen.Contains(KlasseEin))
                Klassen.Add(KlasseEin);
            foreach (string Klasse in Klassen)
            {
                if (!ObjektLoeschen(Klasse, ENumEin, true))
                    return false;
            }
            return true;
        }

        public void Dispose()
        {
            VerbindungSchliessen();
        }
    }
}
