// Ersatz für die GDAL-C#-Bindungen: Aufrufe der C-Schnittstelle von libgdal (GDAL*, OGR_*, OSR*) und Hilfen für Zeichenketten.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace OSGeo
{
    internal static class Nativ
    {
        internal const string Bib = "gdal";

        // --- Zeichenketten
        internal static string Text(IntPtr p)
        {
            if (p == IntPtr.Zero)
                return null;
            int n = 0;
            while (Marshal.ReadByte(p, n) != 0)
                n++;
            byte[] b = new byte[n];
            Marshal.Copy(p, b, 0, n);
            return Encoding.UTF8.GetString(b);
        }

        // UTF-8 mit abschließender Null für die C-Schnittstelle (null bleibt null).
        internal static byte[] U(string s)
        {
            if (s == null)
                return null;
            byte[] b = Encoding.UTF8.GetBytes(s);
            Array.Resize(ref b, b.Length + 1);
            return b;
        }

        internal static string[] TextListe(IntPtr p)
        {
            List<string> liste = new List<string>();
            if (p == IntPtr.Zero)
                return liste.ToArray();
            for (int i = 0; ; i++)
            {
                IntPtr e = Marshal.ReadIntPtr(p, i * IntPtr.Size);
                if (e == IntPtr.Zero)
                    break;
                liste.Add(Text(e));
            }
            return liste.ToArray();
        }

        // Baut eine NULL-terminierte char**-Liste (mit CSLAddString im Speicher von GDAL).
        internal static IntPtr ListeBauen(string[] werte)
        {
            IntPtr liste = IntPtr.Zero;
            if (werte != null)
                foreach (string w in werte)
                    liste = CSLAddString(liste, U(w));
            return liste;
        }

        [DllImport(Bib)] internal static extern IntPtr CSLAddString(IntPtr liste, byte[] wert);
        [DllImport(Bib)] internal static extern void CSLDestroy(IntPtr liste);
        [DllImport(Bib)] internal static extern void VSIFree(IntPtr p);
        [DllImport(Bib)] internal static extern IntPtr CPLGetLastErrorMsg();
        [DllImport(Bib)] internal static extern void CPLErrorReset();

        internal static string LetzterFehler()
        {
            return Text(CPLGetLastErrorMsg());
        }

        // --- GDAL
        [DllImport(Bib)] internal static extern void GDALAllRegister();
        [DllImport(Bib)] internal static extern IntPtr GDALGetDriverByName(byte[] name);
        [DllImport(Bib)] internal static extern IntPtr GDALOpen(byte[] pfad, int zugriff);
        [DllImport(Bib)] internal static extern void GDALClose(IntPtr ds);
        [DllImport(Bib)] internal static extern IntPtr GDALGetDescription(IntPtr obj);
        [DllImport(Bib)] internal static extern IntPtr GDALGetMetadata(IntPtr obj, byte[] domain);
        [DllImport(Bib)] internal static extern IntPtr GDALGetMetadataDomainList(IntPtr obj);
        [DllImport(Bib)] internal static extern int GDALGetRasterXSize(IntPtr ds);
        [DllImport(Bib)] internal static extern int GDALGetRasterYSize(IntPtr ds);
        [DllImport(Bib)] internal static extern int GDALGetRasterCount(IntPtr ds);
        [DllImport(Bib)] internal static extern IntPtr GDALGetRasterBand(IntPtr ds, int n);
        [DllImport(Bib)] internal static extern IntPtr GDALGetProjectionRef(IntPtr ds);
        [DllImport(Bib)] internal static extern int GDALGetGeoTransform(IntPtr ds, [Out] double[] transform);
        [DllImport(Bib)] internal static extern void GDALFlushCache(IntPtr ds);
        [DllImport(Bib)] internal static extern int GDALGetRasterBandXSize(IntPtr band);
        [DllImport(Bib)] internal static extern int GDALGetRasterBandYSize(IntPtr band);
        [DllImport(Bib)] internal static extern int GDALGetRasterDataType(IntPtr band);
        [DllImport(Bib)] internal static extern IntPtr GDALGetRasterCategoryNames(IntPtr band);
        [DllImport(Bib)] internal static extern double GDALGetRasterScale(IntPtr band, out int erfolg);
        [DllImport(Bib)] internal static extern double GDALGetRasterOffset(IntPtr band, out int erfolg);
        [DllImport(Bib)] internal static extern double GDALGetRasterMinimum(IntPtr band, out int erfolg);
        [DllImport(Bib)] internal static extern int GDALGetRasterStatistics(IntPtr band, int naeherung, int erzwingen, out double min, out double max, out double mittel, out double stdabw);
        [DllImport(Bib)] internal static extern int GDALRasterIO(IntPtr band, int lesenSchreiben, int x, int y, int b, int h, [In, Out] float[] puffer, int pb, int ph, int typ, int pixelAbstand, int zeilenAbstand);
        [DllImport(Bib)] internal static extern IntPtr GDALTranslateOptionsNew(IntPtr argv, IntPtr ausgabe);
        [DllImport(Bib)] internal static extern void GDALTranslateOptionsFree(IntPtr opt);
        [DllImport(Bib)] internal static extern IntPtr GDALTranslate(byte[] ziel, IntPtr quelle, IntPtr opt, out int falscherAufruf);
        [DllImport(Bib)] internal static extern IntPtr GDALWarpAppOptionsNew(IntPtr argv, IntPtr ausgabe);
        [DllImport(Bib)] internal static extern void GDALWarpAppOptionsFree(IntPtr opt);
        [DllImport(Bib)] internal static extern IntPtr GDALWarp(byte[] ziel, IntPtr zielDs, int anzahl, IntPtr quellen, IntPtr opt, out int falscherAufruf);

        // --- OGR
        [DllImport(Bib)] internal static extern void OGRRegisterAll();
        [DllImport(Bib)] internal static extern IntPtr OGRGetDriverByName(byte[] name);
        [DllImport(Bib)] internal static extern IntPtr OGROpen(byte[] pfad, int aktualisieren, IntPtr treiber);
        [DllImport(Bib)] internal static extern void OGR_DS_Destroy(IntPtr ds);
        [DllImport(Bib)] internal static extern int OGR_DS_GetLayerCount(IntPtr ds);
        [DllImport(Bib)] internal static extern IntPtr OGR_DS_GetLayer(IntPtr ds, int i);
        [DllImport(Bib)] internal static extern IntPtr OGR_L_GetName(IntPtr l);
        [DllImport(Bib)] internal static extern int OGR_L_GetGeomType(IntPtr l);
        [DllImport(Bib)] internal static extern long OGR_L_GetFeatureCount(IntPtr l, int erzwingen);
        [DllImport(Bib)] internal static extern int OGR_L_GetExtent(IntPtr l, [Out] double[] umring, int erzwingen);
        [DllImport(Bib)] internal static extern int OGR_L_SetAttributeFilter(IntPtr l, byte[] filter);
        [DllImport(Bib)] internal static extern void OGR_L_SetSpatialFilterRect(IntPtr l, double minX, double minY, double maxX, double maxY);
        [DllImport(Bib)] internal static extern IntPtr OGR_L_GetNextFeature(IntPtr l);
        [DllImport(Bib)] internal static extern void OGR_L_ResetReading(IntPtr l);
        [DllImport(Bib)] internal static extern IntPtr OGR_L_GetLayerDefn(IntPtr l);
        [DllImport(Bib)] internal static extern int OGR_L_FindFieldIndex(IntPtr l, byte[] name, int genau);
        [DllImport(Bib)] internal static extern int OGR_L_CreateField(IntPtr l, IntPtr feld, int naeherung);
        [DllImport(Bib)] internal static extern int OGR_L_SetFeature(IntPtr l, IntPtr f);
        [DllImport(Bib)] internal static extern IntPtr OGR_L_GetSpatialRef(IntPtr l);
        [DllImport(Bib)] internal static extern void OGR_F_Destroy(IntPtr f);
        [DllImport(Bib)] internal static extern IntPtr OGR_F_GetGeometryRef(IntPtr f);
        [DllImport(Bib)] internal static extern long OGR_F_GetFID(IntPtr f);
        [DllImport(Bib)] internal static extern IntPtr OGR_F_GetFieldAsString(IntPtr f, int i);
        [DllImport(Bib)] internal static extern int OGR_F_GetFieldIndex(IntPtr f, byte[] name);
        [DllImport(Bib)] internal static extern void OGR_F_SetFieldDouble(IntPtr f, int i, double wert);
        [DllImport(Bib)] internal static extern int OGR_G_ExportToWkt(IntPtr g, out IntPtr wkt);
        [DllImport(Bib)] internal static extern int OGR_G_GetGeometryType(IntPtr g);
        [DllImport(Bib)] internal static extern double OGR_G_Area(IntPtr g);
        [DllImport(Bib)] internal static extern int OGR_FD_GetFieldCount(IntPtr fd);
        [DllImport(Bib)] internal static extern IntPtr OGR_FD_GetFieldDefn(IntPtr fd, int i);
        [DllImport(Bib)] internal static extern IntPtr OGR_Fld_Create(byte[] name, int typ);
        [DllImport(Bib)] internal static extern void OGR_Fld_Destroy(IntPtr fld);
        [DllImport(Bib)] internal static extern IntPtr OGR_Fld_GetNameRef(IntPtr fld);
        [DllImport(Bib)] internal static extern int OGR_Fld_GetType(IntPtr fld);
        [DllImport(Bib)] internal static extern int OGR_Fld_GetWidth(IntPtr fld);
        [DllImport(Bib)] internal static extern void OGR_Fld_SetWidth(IntPtr fld, int breite);
        [DllImport(Bib)] internal static extern void OGR_Fld_SetPrecision(IntPtr fld, int stellen);
        [DllImport(Bib)] internal static extern IntPtr OGR_GetFieldTypeName(int typ);

        // --- OSR
        [DllImport(Bib)] internal static extern IntPtr OSRNewSpatialReference(byte[] wkt);
        [DllImport(Bib)] internal static extern IntPtr OSRClone(IntPtr srs);
        [DllImport(Bib)] internal static extern void OSRDestroySpatialReference(IntPtr srs);
        [DllImport(Bib)] internal static extern int OSRExportToProj4(IntPtr srs, out IntPtr proj4);
        [DllImport(Bib)] internal static extern IntPtr OSRGetAttrValue(IntPtr srs, byte[] schluessel, int kind);
        [DllImport(Bib)] internal static extern double OSRGetLinearUnits(IntPtr srs, out IntPtr name);
    }
}
