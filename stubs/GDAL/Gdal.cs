// Ersatz für OSGeo.GDAL (gdal_csharp): Rasterdateien öffnen, Bänder lesen, gdal_translate und gdalwarp über libgdal.
using System;
using System.Runtime.InteropServices;

namespace OSGeo.GDAL
{
    public enum Access
    {
        GA_ReadOnly = 0,
        GA_Update = 1
    }

    public enum CPLErr
    {
        CE_None = 0,
        CE_Debug = 1,
        CE_Warning = 2,
        CE_Failure = 3,
        CE_Fatal = 4
    }

    public enum DataType
    {
        GDT_Unknown = 0,
        GDT_Byte = 1,
        GDT_UInt16 = 2,
        GDT_Int16 = 3,
        GDT_UInt32 = 4,
        GDT_Int32 = 5,
        GDT_Float32 = 6,
        GDT_Float64 = 7,
        GDT_CInt16 = 8,
        GDT_CInt32 = 9,
        GDT_CFloat32 = 10,
        GDT_CFloat64 = 11,
        GDT_UInt64 = 12,
        GDT_Int64 = 13
    }

    public static class Gdal
    {
        public delegate int GDALProgressFuncDelegate(double Complete, IntPtr Message, IntPtr Data);

        public static void AllRegister()
        {
            Nativ.GDALAllRegister();
        }

        public static Driver GetDriverByName(string name)
        {
            IntPtr h = Nativ.GDALGetDriverByName(Nativ.U(name));
            return h == IntPtr.Zero ? null : new Driver(h);
        }

        public static Dataset Open(string utf8_path, Access eAccess)
        {
            IntPtr h = Nativ.GDALOpen(Nativ.U(utf8_path), (int)eAccess);
            if (h == IntPtr.Zero)
                throw new ApplicationException(Nativ.LetzterFehler() ?? ("Datei " + utf8_path + " kann nicht geöffnet werden."));
            return new Dataset(h);
        }

        /// <summary>
        /// The callback and callback_data arguments are ignored in this stub, so no progress is
        /// reported. The GDAL binding passes the callback on to GDALTranslate.
        /// </summary>
        public static Dataset wrapper_GDALTranslate(string dest, Dataset dataset, GDALTranslateOptions translateOptions, GDALProgressFuncDelegate callback, string callback_data)
        {
            int falsch;
            IntPtr h = Nativ.GDALTranslate(Nativ.U(dest), dataset.Handle, translateOptions.Handle, out falsch);
            if (h == IntPtr.Zero)
                throw new ApplicationException(Nativ.LetzterFehler() ?? ("gdal_translate nach " + dest + " fehlgeschlagen."));
            return new Dataset(h);
        }

        /// <summary>
        /// callback_data is ignored in this stub: the progress callback, when given, always gets
        /// IntPtr.Zero as its data. The GDAL binding passes callback_data through to the callback.
        /// </summary>
        public static Dataset wrapper_GDALWarpDestName(string dest, int object_list_count, SWIGTYPE_p_p_GDALDatasetShadow poObjects, GDALWarpAppOptions warpAppOptions, GDALProgressFuncDelegate callback, string callback_data)
        {
            int falsch;
            if (callback != null)
                Nativ_Warp.GDALWarpAppOptionsSetProgress(warpAppOptions.Handle, callback, IntPtr.Zero);
            IntPtr h = Nativ.GDALWarp(Nativ.U(dest), IntPtr.Zero, object_list_count, poObjects.Handle, warpAppOptions.Handle, out falsch);
            if (h == IntPtr.Zero)
                throw new ApplicationException(Nativ.LetzterFehler() ?? ("gdalwarp nach " + dest + " fehlgeschlagen."));
            return new Dataset(h);
        }
    }

    internal static class Nativ_Warp
    {
        [DllImport(Nativ.Bib)] internal static extern void GDALWarpAppOptionsSetProgress(IntPtr opt, Gdal.GDALProgressFuncDelegate fortschritt, IntPtr daten);
    }

    public class Driver
    {
        internal readonly IntPtr Handle;

        internal Driver(IntPtr h)
        {
            Handle = h;
        }

        public string ShortName
        {
            get { return Nativ.Text(Nativ.GDALGetDescription(Handle)); }
        }
    }

    public class Dataset : IDisposable
    {
        internal IntPtr Handle;

        internal Dataset(IntPtr h)
        {
            Handle = h;
        }

        public static HandleRef getCPtr(Dataset obj)
        {
            return new HandleRef(obj, obj == null ? IntPtr.Zero : obj.Handle);
        }

        public int RasterXSize { get { return Nativ.GDALGetRasterXSize(Handle); } }
        public int RasterYSize { get { return Nativ.GDALGetRasterYSize(Handle); } }
        public int RasterCount { get { return Nativ.GDALGetRasterCount(Handle); } }

        public Band GetRasterBand(int nBand)
        {
            IntPtr b = Nativ.GDALGetRasterBand(Handle, nBand);
            return b == IntPtr.Zero ? null : new Band(b, this);
        }

        public string GetProjectionRef()
        {
            return Nativ.Text(Nativ.GDALGetProjectionRef(Handle));
        }

        public string GetProjection()
        {
            return GetProjectionRef();
        }

        public void GetGeoTransform(double[] argout)
        {
            Nativ.GDALGetGeoTransform(Handle, argout);
        }

        public string GetDescription()
        {
            return Nativ.Text(Nativ.GDALGetDescription(Handle));
        }

        public string[] GetMetadata(string pszDomain)
        {
            return Nativ.TextListe(Nativ.GDALGetMetadata(Handle, Nativ.U(pszDomain)));
        }

        public string[] GetMetadataDomainList()
        {
            IntPtr liste = Nativ.GDALGetMetadataDomainList(Handle);
            string[] werte = Nativ.TextListe(liste);
            Nativ.CSLDestroy(liste);
            return werte;
        }

        public void FlushCache()
        {
            Nativ.GDALFlushCache(Handle);
        }

        public void Dispose()
        {
            if (Handle != IntPtr.Zero)
            {
                Nativ.GDALClose(Handle);
                Handle = IntPtr.Zero;
            }
            GC.SuppressFinalize(this);
        }

        ~Dataset()
        {
            if (Handle != IntPtr.Zero)
                Nativ.GDALClose(Handle);
        }
    }

    public class Band
    {
        internal readonly IntPtr Handle;
        private readonly Dataset m_Dataset;

        internal Band(IntPtr h, Dataset ds)
        {
            Handle = h;
            m_Dataset = ds;
        }

        public int XSize { get { return Nativ.GDALGetRasterBandXSize(Handle); } }
        public int YSize { get { return Nativ.GDALGetRasterBandYSize(Handle); } }
        public DataType DataType { get { return (DataType)Nativ.GDALGetRasterDataType(Handle); } }

        public string[] GetCategoryNames()
        {
            return Nativ.TextListe(Nativ.GDALGetRasterCategoryNames(Handle));
        }

        public string[] GetMetadataDomainList()
        {
            IntPtr liste = Nativ.GDALGetMetadataDomainList(Handle);
            string[] werte = Nativ.TextListe(liste);
            Nativ.CSLDestroy(liste);
            return werte;
        }

        public void GetScale(out double val, out int hasval)
        {
            val = Nativ.GDALGetRasterScale(Handle, out hasval);
        }

        public void GetOffset(out double val, out int hasval)
        {
            val = Nativ.GDALGetRasterOffset(Handle, out hasval);
        }

        public void GetMinimum(out double val, out int hasval)
        {
            val = Nativ.GDALGetRasterMinimum(Handle, out hasval);
        }

        public CPLErr GetStatistics(int approx_ok, int force, out double min, out double max, out double mean, out double stddev)
        {
            return (CPLErr)Nativ.GDALGetRasterStatistics(Handle, approx_ok, force, out min, out max, out mean, out stddev);
        }

        public CPLErr ReadRaster(int xOff, int yOff, int xSize, int ySize, float[] buffer, int buf_xSize, int buf_ySize, int pixelSpace, int lineSpace)
        {
            return (CPLErr)Nativ.GDALRasterIO(Handle, 0, xOff, yOff, xSize, ySize, buffer, buf_xSize, buf_ySize, (int)DataType.GDT_Float32, pixelSpace, lineSpace);
        }
    }

    public class GDALTranslateOptions : IDisposable
    {
        internal IntPtr Handle;

        public GDALTranslateOptions(string[] options)
        {
            IntPtr argv = Nativ.ListeBauen(options);
            Handle = Nativ.GDALTranslateOptionsNew(argv, IntPtr.Zero);
            Nativ.CSLDestroy(argv);
            if (Handle == IntPtr.Zero)
                throw new ApplicationException(Nativ.LetzterFehler() ?? "Ungültige Optionen für gdal_translate.");
        }

        public void Dispose()
        {
            if (Handle != IntPtr.Zero)
            {
                Nativ.GDALTranslateOptionsFree(Handle);
                Handle = IntPtr.Zero;
            }
        }
    }

    public class GDALWarpAppOptions : IDisposable
    {
        internal IntPtr Handle;

        public GDALWarpAppOptions(string[] options)
        {
            IntPtr argv = Nativ.ListeBauen(options);
            Handle = Nativ.GDALWarpAppOptionsNew(argv, IntPtr.Zero);
            Nativ.CSLDestroy(argv);
            if (Handle == IntPtr.Zero)
                throw new ApplicationException(Nativ.LetzterFehler() ?? "Ungültige Optionen für gdalwarp.");
        }

        public void Dispose()
        {
            if (Handle != IntPtr.Zero)
            {
                Nativ.GDALWarpAppOptionsFree(Handle);
                Handle = IntPtr.Zero;
            }
        }
    }

    // Zeiger auf eine Liste von Dataset-Zeigern (GDALDatasetH*), wie ihn gdalwarp erwartet.
    public class SWIGTYPE_p_p_GDALDatasetShadow
    {
        internal readonly IntPtr Handle;

        public SWIGTYPE_p_p_GDALDatasetShadow(IntPtr cPtr, bool futureUse, object cMemoryOwner)
        {
            Handle = cPtr;
        }
    }
}
