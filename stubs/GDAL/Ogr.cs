// Ersatz für OSGeo.OGR (ogr_csharp): Vektordateien (z. B. Shapefiles) öffnen, Layer, Features, Felder und Geometrien über libgdal.
using System;

namespace OSGeo.OGR
{
    public enum FieldType
    {
        OFTInteger = 0,
        OFTIntegerList = 1,
        OFTReal = 2,
        OFTRealList = 3,
        OFTString = 4,
        OFTStringList = 5,
        OFTWideString = 6,
        OFTWideStringList = 7,
        OFTBinary = 8,
        OFTDate = 9,
        OFTTime = 10,
        OFTDateTime = 11,
        OFTInteger64 = 12,
        OFTInteger64List = 13
    }

    public enum wkbGeometryType
    {
        wkbUnknown = 0,
        wkbPoint = 1,
        wkbLineString = 2,
        wkbPolygon = 3,
        wkbMultiPoint = 4,
        wkbMultiLineString = 5,
        wkbMultiPolygon = 6,
        wkbGeometryCollection = 7,
        wkbNone = 100,
        wkbLinearRing = 101,
        wkbPoint25D = -2147483647,
        wkbLineString25D = -2147483646,
        wkbPolygon25D = -2147483645,
        wkbMultiPoint25D = -2147483644,
        wkbMultiLineString25D = -2147483643,
        wkbMultiPolygon25D = -2147483642,
        wkbGeometryCollection25D = -2147483641
    }

    public static class Ogr
    {
        public static void RegisterAll()
        {
            Nativ.OGRRegisterAll();
        }

        public static Driver GetDriverByName(string name)
        {
            IntPtr h = Nativ.OGRGetDriverByName(Nativ.U(name));
            return h == IntPtr.Zero ? null : new Driver(h);
        }

        public static DataSource Open(string utf8_path, int update)
        {
            IntPtr h = Nativ.OGROpen(Nativ.U(utf8_path), update, IntPtr.Zero);
            return h == IntPtr.Zero ? null : new DataSource(h);
        }
    }

    public class Driver
    {
        internal readonly IntPtr Handle;

        internal Driver(IntPtr h)
        {
            Handle = h;
        }
    }

    public class DataSource : IDisposable
    {
        internal IntPtr Handle;

        internal DataSource(IntPtr h)
        {
            Handle = h;
        }

        public int GetLayerCount()
        {
            return Nativ.OGR_DS_GetLayerCount(Handle);
        }

        public Layer GetLayerByIndex(int index)
        {
            IntPtr l = Nativ.OGR_DS_GetLayer(Handle, index);
            return l == IntPtr.Zero ? null : new Layer(l, this);
        }

        public void Dispose()
        {
            if (Handle != IntPtr.Zero)
            {
                Nativ.OGR_DS_Destroy(Handle);
                Handle = IntPtr.Zero;
            }
            GC.SuppressFinalize(this);
        }

        ~DataSource()
        {
            if (Handle != IntPtr.Zero)
                Nativ.OGR_DS_Destroy(Handle);
        }
    }

    public class Envelope
    {
        public double MinX;
        public double MaxX;
        public double MinY;
        public double MaxY;
    }

    public class Layer
    {
        internal readonly IntPtr Handle;
        private readonly DataSource m_Quelle;

        internal Layer(IntPtr h, DataSource quelle)
        {
            Handle = h;
            m_Quelle = quelle;
        }

        public string GetName()
        {
            return Nativ.Text(Nativ.OGR_L_GetName(Handle));
        }

        public wkbGeometryType GetGeomType()
        {
            return (wkbGeometryType)Nativ.OGR_L_GetGeomType(Handle);
        }

        public long GetFeatureCount(int force)
        {
            return Nativ.OGR_L_GetFeatureCount(Handle, force);
        }

        public int GetExtent(Envelope extent, int force)
        {
            double[] umring = new double[4];
            int rc = Nativ.OGR_L_GetExtent(Handle, umring, force);
            extent.MinX = umring[0];
            extent.MaxX = umring[1];
            extent.MinY = umring[2];
            extent.MaxY = umring[3];
            return rc;
        }

        public int SetAttributeFilter(string filter_string)
        {
            int rc = Nativ.OGR_L_SetAttributeFilter(Handle, Nativ.U(filter_string));
            if (rc != 0)
                throw new ApplicationException(Nativ.LetzterFehler() ?? ("Filter " + filter_string + " ist ungültig."));
            return rc;
        }

        public void SetSpatialFilterRect(double minx, double miny, double maxx, double maxy)
        {
            Nativ.OGR_L_SetSpatialFilterRect(Handle, minx, miny, maxx, maxy);
        }

        public Feature GetNextFeature()
        {
            IntPtr f = Nativ.OGR_L_GetNextFeature(Handle);
            return f == IntPtr.Zero ? null : new Feature(f, this);
        }

        public void ResetReading()
        {
            Nativ.OGR_L_ResetReading(Handle);
        }

        public FeatureDefn GetLayerDefn()
        {
            return new FeatureDefn(Nativ.OGR_L_GetLayerDefn(Handle), this);
        }

        public int FindFieldIndex(string pszFieldName, int bExactMatch)
        {
            return Nativ.OGR_L_FindFieldIndex(Handle, Nativ.U(pszFieldName), bExactMatch);
        }

        public int CreateField(FieldDefn field_def, int approx_ok)
        {
            int rc = Nativ.OGR_L_CreateField(Handle, field_def.Handle, approx_ok);
            if (rc != 0)
                throw new ApplicationException(Nativ.LetzterFehler() ?? "Feld kann nicht angelegt werden.");
            return rc;
        }

        public int SetFeature(Feature feature)
        {
            int rc = Nativ.OGR_L_SetFeature(Handle, feature.Handle);
            if (rc != 0)
                throw new ApplicationException(Nativ.LetzterFehler() ?? "Feature kann nicht geschrieben werden.");
            return rc;
        }

        public OSGeo.OSR.SpatialReference GetSpatialRef()
        {
            IntPtr s = Nativ.OGR_L_GetSpatialRef(Handle);
            return s == IntPtr.Zero ? null : new OSGeo.OSR.SpatialReference(s, this);
        }
    }

    public class FeatureDefn
    {
        internal readonly IntPtr Handle;
        private readonly object m_Eigner;

        internal FeatureDefn(IntPtr h, object eigner)
        {
            Handle = h;
            m_Eigner = eigner;
        }

        public int GetFieldCount()
        {
            return Nativ.OGR_FD_GetFieldCount(Handle);
        }

        public FieldDefn GetFieldDefn(int i)
        {
            return new FieldDefn(Nativ.OGR_FD_GetFieldDefn(Handle, i), this);
        }
    }

    public class FieldDefn : IDisposable
    {
        internal IntPtr Handle;
        private readonly object m_Eigner;

        public FieldDefn(string name, FieldType field_type)
        {
            Handle = Nativ.OGR_Fld_Create(Nativ.U(name), (int)field_type);
        }

        internal FieldDefn(IntPtr h, object eigner)
        {
            Handle = h;
            m_Eigner = eigner;
        }

        public string GetName()
        {
            return Nativ.Text(Nativ.OGR_Fld_GetNameRef(Handle));
        }

        public string GetTypeName()
        {
            return Nativ.Text(Nativ.OGR_GetFieldTypeName(Nativ.OGR_Fld_GetType(Handle)));
        }

        public int GetWidth()
        {
            return Nativ.OGR_Fld_GetWidth(Handle);
        }

        public void SetWidth(int width)
        {
            Nativ.OGR_Fld_SetWidth(Handle, width);
        }

        public void SetPrecision(int precision)
        {
            Nativ.OGR_Fld_SetPrecision(Handle, precision);
        }

        public void Dispose()
        {
            if (m_Eigner == null && Handle != IntPtr.Zero)
                Nativ.OGR_Fld_Destroy(Handle);
            Handle = IntPtr.Zero;
            GC.SuppressFinalize(this);
        }

        ~FieldDefn()
        {
            if (m_Eigner == null && Handle != IntPtr.Zero)
                Nativ.OGR_Fld_Destroy(Handle);
        }
    }

    public class Feature : IDisposable
    {
        internal IntPtr Handle;
        private readonly Layer m_Layer;

        internal Feature(IntPtr h, Layer layer)
        {
            Handle = h;
            m_Layer = layer;
        }

        public Geometry GetGeometryRef()
        {
            IntPtr g = Nativ.OGR_F_GetGeometryRef(Handle);
            return g == IntPtr.Zero ? null : new Geometry(g, this);
        }

        public long GetFID()
        {
            return Nativ.OGR_F_GetFID(Handle);
        }

        public string GetFieldAsString(int id)
        {
            return Nativ.Text(Nativ.OGR_F_GetFieldAsString(Handle, id));
        }

        public void SetField(string field_name, double value)
        {
            int i = Nativ.OGR_F_GetFieldIndex(Handle, Nativ.U(field_name));
            if (i < 0)
                throw new ArgumentException("Feld " + field_name + " gibt es nicht.");
            Nativ.OGR_F_SetFieldDouble(Handle, i, value);
        }

        public void Dispose()
        {
            if (Handle != IntPtr.Zero)
            {
                Nativ.OGR_F_Destroy(Handle);
                Handle = IntPtr.Zero;
            }
            GC.SuppressFinalize(this);
        }

        ~Feature()
        {
            if (Handle != IntPtr.Zero)
                Nativ.OGR_F_Destroy(Handle);
        }
    }

    /// <summary>
    /// Geometry does not implement IDisposable in this stub, unlike gdal_csharp; its handles come
    /// only from GetGeometryRef and belong to their feature.
    /// </summary>
    public class Geometry
    {
        internal readonly IntPtr Handle;
        private readonly Feature m_Feature;

        internal Geometry(IntPtr h, Feature feature)
        {
            Handle = h;
            m_Feature = feature;
        }

        public int ExportToWkt(out string argout)
        {
            IntPtr wkt;
            int rc = Nativ.OGR_G_ExportToWkt(Handle, out wkt);
            argout = Nativ.Text(wkt);
            Nativ.VSIFree(wkt);
            return rc;
        }

        public wkbGeometryType GetGeometryType()
        {
            return (wkbGeometryType)Nativ.OGR_G_GetGeometryType(Handle);
        }

        public double GetArea()
        {
            return Nativ.OGR_G_Area(Handle);
        }
    }
}
