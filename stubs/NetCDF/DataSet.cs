// Ersatz für Microsoft.Research.Science.Data (DataSet, Variable, Dimension, Metadaten) und die Imperative-Erweiterung GetData:
// öffnet NetCDF-Dateien nur lesend über die C-Schnittstelle von libnetcdf (nc_open, nc_inq_*, nc_get_var*).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace Microsoft.Research.Science.Data
{
    public enum ResourceOpenMode
    {
        ReadOnly,
        Open,
        OpenOrCreate,
        Create
    }

    public class DataSet : IEnumerable<Variable>, IDisposable
    {
        internal int m_NcId = -1;
        private readonly List<Dimension> m_Dimensionen = new List<Dimension>();
        private readonly VariableCollection m_Variablen = new VariableCollection();
        private readonly MetadataDictionary m_Metadaten = new MetadataDictionary();

        public static DataSet Open(string uri, ResourceOpenMode openMode)
        {
            // Only ReadOnly and Open are accepted here; the Scientific DataSet library can also
            // create and write files with Create and OpenOrCreate.
            if (openMode != ResourceOpenMode.ReadOnly && openMode != ResourceOpenMode.Open)
                throw new NotSupportedException("Nur lesendes Öffnen von NetCDF-Dateien wird unterstützt.");
            string pfad = uri;
            // Only the file parameter of an msds URI is used, and anything after the first & is
            // dropped. The library also reads other URI parameters, such as openMode.
            if (pfad.StartsWith("msds:nc?file=", StringComparison.OrdinalIgnoreCase))
                pfad = pfad.Substring("msds:nc?file=".Length).Split('&')[0];
            DataSet ds = new DataSet();
            Nc.Pruefen(Nc.nc_open(pfad, 0, out ds.m_NcId), pfad);
            ds.Einlesen();
            return ds;
        }

        private void Einlesen()
        {
            int nDims, nVars, nAtts, unlim;
            Nc.Pruefen(Nc.nc_inq(m_NcId, out nDims, out nVars, out nAtts, out unlim), "nc_inq");
            int[] dimIds = new int[Math.Max(nDims, 1)];
            int n;
            Nc.Pruefen(Nc.nc_inq_dimids(m_NcId, out n, dimIds, 0), "nc_inq_dimids");
            for (int i = 0; i < n; i++)
            {
                StringBuilder name = new StringBuilder(Nc.NC_MAX_NAME + 1);
                IntPtr laenge;
                Nc.Pruefen(Nc.nc_inq_dim(m_NcId, dimIds[i], name, out laenge), "nc_inq_dim");
                m_Dimensionen.Add(new Dimension(dimIds[i], name.ToString(), (int)laenge));
            }
            Nc.AttributeLesen(m_NcId, Nc.NC_GLOBAL, nAtts, m_Metadaten);
            for (int v = 0; v < nVars; v++)
            {
                StringBuilder name = new StringBuilder(Nc.NC_MAX_NAME + 1);
                int typ, rang, natts;
                int[] dims = new int[Nc.NC_MAX_VAR_DIMS];
                Nc.Pruefen(Nc.nc_inq_var(m_NcId, v, name, out typ, out rang, dims, out natts), "nc_inq_var");
                Variable var = new Variable(this, v, name.ToString(), typ,
                    dims.Take(rang).Select(d => m_Dimensionen.First(x => x.ID == d)).ToArray());
                var.Metadata.Add("Name", var.Name);
                Nc.AttributeLesen(m_NcId, v, natts, var.Metadata);
                m_Variablen.Add(var);
            }
        }

        public IEnumerable<Dimension> Dimensions { get { return m_Dimensionen; } }

        public VariableCollection Variables { get { return m_Variablen; } }

        public MetadataDictionary Metadata { get { return m_Metadaten; } }

        public IEnumerator<Variable> GetEnumerator()
        {
            return m_Variablen.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
            if (m_NcId >= 0)
            {
                Nc.nc_close(m_NcId);
                m_NcId = -1;
            }
        }

        ~DataSet()
        {
            Dispose();
        }

        // Liest einen Wert (alle Indizes angegeben) oder die ganze Variable als eindimensionales Feld.
        internal object Lesen(Variable var, Type zielTyp, int[] indizes)
        {
            // Any array type gets one flat array whose length is the product of all dimension
            // lengths. A two-dimensional request such as double[,] therefore fails at the cast in
            // GetData, whereas the library returns an array whose rank matches the variable.
            // Element types other than double, float, short, int, long and byte throw here.
            if (zielTyp.IsArray)
            {
                Type elementTyp = zielTyp.GetElementType();
                int anzahl = var.Dimensions.Aggregate(1, (a, d) => a * d.Length);
                Array feld = Array.CreateInstance(elementTyp, anzahl);
                GCHandle h = GCHandle.Alloc(feld, GCHandleType.Pinned);
                try
                {
                    IntPtr p = h.AddrOfPinnedObject();
                    int rc;
                    if (elementTyp == typeof(double)) rc = Nc.nc_get_var_double(m_NcId, var.ID, p);
                    else if (elementTyp == typeof(float)) rc = Nc.nc_get_var_float(m_NcId, var.ID, p);
                    else if (elementTyp == typeof(short)) rc = Nc.nc_get_var_short(m_NcId, var.ID, p);
                    else if (elementTyp == typeof(int)) rc = Nc.nc_get_var_int(m_NcId, var.ID, p);
                    else if (elementTyp == typeof(long)) rc = Nc.nc_get_var_longlong(m_NcId, var.ID, p);
                    else if (elementTyp == typeof(byte)) rc = Nc.nc_get_var_uchar(m_NcId, var.ID, p);
                    else throw new NotSupportedException("Datentyp " + elementTyp.Name);
                    Nc.Pruefen(rc, var.Name);
                }
                finally
                {
                    h.Free();
                }
                return feld;
            }
            if (indizes.Length != var.Rank)
                throw new ArgumentException("Variable " + var.Name + " hat den Rang " + var.Rank + ", angegeben sind " + indizes.Length + " Indizes.");
            IntPtr[] index = indizes.Select(i => (IntPtr)i).ToArray();
            double d;
            Nc.Pruefen(Nc.nc_get_var1_double(m_NcId, var.ID, index, out d), var.Name);
            return Convert.ChangeType(d, zielTyp);
        }
    }

    public class Dimension
    {
        internal Dimension(int id, string name, int laenge)
        {
            ID = id;
            Name = name;
            Length = laenge;
        }

        internal int ID { get; private set; }
        public string Name { get; private set; }
        public int Length { get; private set; }

        public override string ToString()
        {
            return Name + ":" + Length;
        }
    }

    public class ReadOnlyDimensionList : List<Dimension>
    {
        public override string ToString()
        {
            return string.Join(" ", this.Select(d => d.ToString()));
        }
    }

    public class MetadataDictionary : IEnumerable<KeyValuePair<string, object>>
    {
        private readonly List<KeyValuePair<string, object>> m_Eintraege = new List<KeyValuePair<string, object>>();

        internal void Add(string schluessel, object wert)
        {
            m_Eintraege.RemoveAll(e => e.Key == schluessel);
            m_Eintraege.Add(new KeyValuePair<string, object>(schluessel, wert));
        }

        public object this[string schluessel]
        {
            get { return m_Eintraege.FirstOrDefault(e => e.Key == schluessel).Value; }
        }

        public bool ContainsKey(string schluessel)
        {
            return m_Eintraege.Any(e => e.Key == schluessel);
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            return m_Eintraege.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class Variable
    {
        private readonly int m_NcTyp;
        private readonly ReadOnlyDimensionList m_Dimensionen = new ReadOnlyDimensionList();

        internal Variable(DataSet ds, int id, string name, int ncTyp, Dimension[] dimensionen)
        {
            DataSet = ds;
            ID = id;
            Name = name;
            m_NcTyp = ncTyp;
            m_Dimensionen.AddRange(dimensionen);
            Metadata = new MetadataDictionary();
        }

        public DataSet DataSet { get; private set; }
        public int ID { get; private set; }
        public string Name { get; private set; }
        public int Rank { get { return m_Dimensionen.Count; } }
        public ReadOnlyDimensionList Dimensions { get { return m_Dimensionen; } }
        public MetadataDictionary Metadata { get; private set; }
        public int Version { get { return 0; } }

        public object MissingValue
        {
            get { return Metadata["_FillValue"] ?? Metadata["missing_value"]; }
        }

        public Type TypeOfData
        {
            get
            {
                switch (m_NcTyp)
                {
                    case Nc.NC_BYTE: return typeof(sbyte);
                    case Nc.NC_CHAR: return typeof(char);
                    case Nc.NC_SHORT: return typeof(short);
                    case Nc.NC_INT: return typeof(int);
                    case Nc.NC_FLOAT: return typeof(float);
                    case Nc.NC_DOUBLE: return typeof(double);
                    case Nc.NC_UBYTE: return typeof(byte);
                    case Nc.NC_USHORT: return typeof(ushort);
                    case Nc.NC_UINT: return typeof(uint);
                    case Nc.NC_INT64: return typeof(long);
                    case Nc.NC_UINT64: return typeof(ulong);
                    default: return typeof(string);
                }
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public class VariableCollection : IEnumerable<Variable>
    {
        private readonly List<Variable> m_Liste = new List<Variable>();

        internal void Add(Variable v)
        {
            m_Liste.Add(v);
        }

        public int Count { get { return m_Liste.Count; } }

        public Variable this[string name]
        {
            get
            {
                Variable v = m_Liste.FirstOrDefault(x => x.Name == name);
                if (v == null)
                    throw new KeyNotFoundException("Variable " + name + " ist im DataSet nicht enthalten.");
                return v;
            }
        }

        public Variable GetByID(int id)
        {
            return m_Liste.First(x => x.ID == id);
        }

        public IEnumerator<Variable> GetEnumerator()
        {
            return m_Liste.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    internal static class Nc
    {
        private const string Bib = "netcdf";
        internal const int NC_MAX_NAME = 256;
        internal const int NC_MAX_VAR_DIMS = 1024;
        internal const int NC_GLOBAL = -1;
        internal const int NC_BYTE = 1, NC_CHAR = 2, NC_SHORT = 3, NC_INT = 4, NC_FLOAT = 5, NC_DOUBLE = 6,
            NC_UBYTE = 7, NC_USHORT = 8, NC_UINT = 9, NC_INT64 = 10, NC_UINT64 = 11, NC_STRING = 12;

        [DllImport(Bib)] internal static extern int nc_open([MarshalAs(UnmanagedType.LPStr)] string pfad, int modus, out int ncid);
        [DllImport(Bib)] internal static extern int nc_close(int ncid);
        [DllImport(Bib)] internal static extern int nc_inq(int ncid, out int ndims, out int nvars, out int natts, out int unlimdimid);
        [DllImport(Bib)] internal static extern int nc_inq_dimids(int ncid, out int ndims, int[] dimids, int includeParents);
        [DllImport(Bib)] internal static extern int nc_inq_dim(int ncid, int dimid, StringBuilder name, out IntPtr laenge);
        [DllImport(Bib)] internal static extern int nc_inq_var(int ncid, int varid, StringBuilder name, out int typ, out int ndims, int[] dimids, out int natts);
        [DllImport(Bib)] internal static extern int nc_inq_attname(int ncid, int varid, int attnum, StringBuilder name);
        [DllImport(Bib)] internal static extern int nc_inq_att(int ncid, int varid, [MarshalAs(UnmanagedType.LPStr)] string name, out int typ, out IntPtr laenge);
        [DllImport(Bib)] internal static extern int nc_get_att_text(int ncid, int varid, [MarshalAs(UnmanagedType.LPStr)] string name, byte[] wert);
        [DllImport(Bib)] internal static extern int nc_get_att_double(int ncid, int varid, [MarshalAs(UnmanagedType.LPStr)] string name, double[] wert);
        [DllImport(Bib)] internal static extern int nc_get_var_double(int ncid, int varid, IntPtr wert);
        [DllImport(Bib)] internal static extern int nc_get_var_float(int ncid, int varid, IntPtr wert);
        [DllImport(Bib)] internal static extern int nc_get_var_short(int ncid, int varid, IntPtr wert);
        [DllImport(Bib)] internal static extern int nc_get_var_int(int ncid, int varid, IntPtr wert);
        [DllImport(Bib)] internal static extern int nc_get_var_longlong(int ncid, int varid, IntPtr wert);
        [DllImport(Bib)] internal static extern int nc_get_var_uchar(int ncid, int varid, IntPtr wert);
        [DllImport(Bib)] internal static extern int nc_get_var1_double(int ncid, int varid, IntPtr[] index, out double wert);
        [DllImport(Bib)] internal static extern IntPtr nc_strerror(int rc);

        internal static void Pruefen(int rc, string was)
        {
            if (rc != 0)
                throw new InvalidOperationException("NetCDF (" + was + "): " + Marshal.PtrToStringAnsi(nc_strerror(rc)));
        }

        internal static void AttributeLesen(int ncid, int varid, int anzahl, MetadataDictionary ziel)
        {
            for (int a = 0; a < anzahl; a++)
            {
                StringBuilder name = new StringBuilder(NC_MAX_NAME + 1);
                if (nc_inq_attname(ncid, varid, a, name) != 0)
                    continue;
                int typ;
                IntPtr laenge;
                string n = name.ToString();
                if (nc_inq_att(ncid, varid, n, out typ, out laenge) != 0)
                    continue;
                int len = (int)laenge;
                // Text attributes become strings and NC_STRING attributes are skipped. Every other
                // numeric attribute becomes a double, or a double array when it has more than one
                // value. The library keeps attributes in their stored type.
                if (typ == NC_CHAR)
                {
                    byte[] text = new byte[len];
                    if (nc_get_att_text(ncid, varid, n, text) == 0)
                        ziel.Add(n, Encoding.UTF8.GetString(text).TrimEnd('\0'));
                }
                else if (typ != NC_STRING)
                {
                    double[] werte = new double[Math.Max(len, 1)];
                    if (nc_get_att_double(ncid, varid, n, werte) == 0)
                        ziel.Add(n, len == 1 ? (object)werte[0] : werte);
                }
            }
        }
    }
}

namespace Microsoft.Research.Science.Data.Imperative
{
    public static class DataSetExtensions
    {
        // Ganze Variable (D ist ein Feldtyp) oder ein einzelner Wert an den angegebenen Indizes.
        public static D GetData<D>(this DataSet dataset, string variableName, params int[] indizes)
        {
            return (D)dataset.Lesen(dataset.Variables[variableName], typeof(D), indizes);
        }

        public static D GetData<D>(this DataSet dataset, int variableID, params int[] indizes)
        {
            return (D)dataset.Lesen(dataset.Variables.GetByID(variableID), typeof(D), indizes);
        }
    }
}
