// Ersatz für DotSpatial.Projections: ProjectionInfo aus einer proj4-Zeichenkette und Reproject.ReprojectPoints; die
// Umrechnung macht PROJ (libproj, über P/Invoke).
using System;
using System.Runtime.InteropServices;

namespace DotSpatial.Projections
{
    /// <summary>
    /// Koordinatensystem, beschrieben durch eine proj4-Zeichenkette
    /// </summary>
    public class ProjectionInfo
    {
        public string Proj4String { get; private set; }

        /// <summary>
        /// This stub only stores the string, while DotSpatial parses it into projection parameters
        /// here, so a faulty string surfaces only when ReprojectPoints hands it to PROJ.
        /// </summary>
        public static ProjectionInfo FromProj4String(string proj4String)
        {
            return new ProjectionInfo { Proj4String = proj4String };
        }

        public string ToProj4String()
        {
            return Proj4String;
        }
    }

    public static class Reproject
    {
        [DllImport("proj")] private static extern IntPtr proj_context_create();
        [DllImport("proj")] private static extern IntPtr proj_context_destroy(IntPtr ctx);
        [DllImport("proj")] private static extern IntPtr proj_create_crs_to_crs(IntPtr ctx, string quelle, string ziel, IntPtr bereich);
        [DllImport("proj")] private static extern IntPtr proj_normalize_for_visualization(IntPtr ctx, IntPtr pj);
        [DllImport("proj")] private static extern IntPtr proj_destroy(IntPtr pj);
        [DllImport("proj")] private static extern int proj_context_errno(IntPtr ctx);
        [DllImport("proj")] private static extern IntPtr proj_context_errno_string(IntPtr ctx, int fehler);
        [DllImport("proj")]
        private static extern UIntPtr proj_trans_generic(IntPtr pj, int richtung,
            IntPtr x, UIntPtr sx, UIntPtr nx, IntPtr y, UIntPtr sy, UIntPtr ny,
            IntPtr z, UIntPtr sz, UIntPtr nz, IntPtr t, UIntPtr st, UIntPtr nt);

        private const int PJ_FWD = 1;

        /// <summary>
        /// Rechnet numPoints Punkte ab startIndex von source nach dest um; xy enthält x0,y0,x1,y1,… (geographisch in Grad),
        /// z (darf null sein) die Höhen. Die Felder werden überschrieben.
        /// </summary>
        public static void ReprojectPoints(double[] xy, double[] z, ProjectionInfo source, ProjectionInfo dest, int startIndex, int numPoints)
        {
            IntPtr ctx = proj_context_create();
            IntPtr pj = IntPtr.Zero;
            GCHandle hXy = GCHandle.Alloc(xy, GCHandleType.Pinned);
            GCHandle hZ = z != null ? GCHandle.Alloc(z, GCHandleType.Pinned) : default(GCHandle);
            try
            {
                // PROJ builds the transformation from both strings, where DotSpatial computes in
                // managed code; after normalizing, x is taken as longitude and y as latitude, the
                // order DotSpatial uses.
                IntPtr roh = proj_create_crs_to_crs(ctx, source.Proj4String, dest.Proj4String, IntPtr.Zero);
                if (roh == IntPtr.Zero) throw new InvalidOperationException("PROJ: " + Fehlertext(ctx));
                pj = proj_normalize_for_visualization(ctx, roh);
                proj_destroy(roh);
                if (pj == IntPtr.Zero) throw new InvalidOperationException("PROJ: " + Fehlertext(ctx));

                IntPtr basisXy = hXy.AddrOfPinnedObject();
                IntPtr px = basisXy + 2 * startIndex * sizeof(double);
                IntPtr py = px + sizeof(double);
                IntPtr pz = z != null ? hZ.AddrOfPinnedObject() + startIndex * sizeof(double) : IntPtr.Zero;
                var n = (UIntPtr)(uint)numPoints;
                proj_trans_generic(pj, PJ_FWD,
                    px, (UIntPtr)(2 * sizeof(double)), n,
                    py, (UIntPtr)(2 * sizeof(double)), n,
                    pz, (UIntPtr)(z != null ? sizeof(double) : 0), z != null ? n : UIntPtr.Zero,
                    IntPtr.Zero, UIntPtr.Zero, UIntPtr.Zero);
                int fehler = proj_context_errno(ctx);
                if (fehler != 0) throw new InvalidOperationException("PROJ: " + Fehlertext(ctx));
            }
            finally
            {
                hXy.Free();
                if (z != null) hZ.Free();
                if (pj != IntPtr.Zero) proj_destroy(pj);
                proj_context_destroy(ctx);
            }
        }

        private static string Fehlertext(IntPtr ctx)
        {
            return Marshal.PtrToStringAnsi(proj_context_errno_string(ctx, proj_context_errno(ctx))) ?? "Fehler";
        }
    }
}
