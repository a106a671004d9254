// Ersatz für OSGeo.OSR (osr_csharp): Koordinatensysteme aus WKT, Export nach PROJ.4, Attribute und Längeneinheit über libgdal.
using System;

namespace OSGeo.OSR
{
    public class SpatialReference : IDisposable
    {
        internal IntPtr Handle;
        private readonly object m_Eigner;

        public SpatialReference(string wkt)
        {
            Handle = Nativ.OSRNewSpatialReference(Nativ.U(wkt ?? ""));
            if (Handle == IntPtr.Zero)
                throw new ApplicationException(Nativ.LetzterFehler() ?? "Koordinatensystem kann nicht gelesen werden.");
        }

        internal SpatialReference(IntPtr h, object eigner)
        {
            Handle = h;
            m_Eigner = eigner;
        }

        public int ExportToProj4(out string argout)
        {
            IntPtr p;
            int rc = Nativ.OSRExportToProj4(Handle, out p);
            argout = Nativ.Text(p);
            Nativ.VSIFree(p);
            return rc;
        }

        public string GetAttrValue(string name, int child)
        {
            return Nativ.Text(Nativ.OSRGetAttrValue(Handle, Nativ.U(name), child));
        }

        public string GetLinearUnitsName()
        {
            IntPtr name;
            Nativ.OSRGetLinearUnits(Handle, out name);
            return Nativ.Text(name);
        }

        public void Dispose()
        {
            if (m_Eigner == null && Handle != IntPtr.Zero)
                Nativ.OSRDestroySpatialReference(Handle);
            Handle = IntPtr.Zero;
            GC.SuppressFinalize(this);
        }

        ~SpatialReference()
        {
            if (m_Eigner == null && Handle != IntPtr.Zero)
                Nativ.OSRDestroySpatialReference(Handle);
        }
    }
}
