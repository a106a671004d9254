// Ersatz für OSGeo.FDO.Geometry (FDO-Geometrien und FgfGeometryFactory).
// Die Geometrien sind Hüllen um NetTopologySuite-Geometrien; das "FGF"-Binärformat ist hier WKB.
using System;
using System.Collections;
using System.Collections.Generic;
using Nts = NetTopologySuite.Geometries;
using NetTopologySuite.IO;

namespace OSGeo.FDO.Geometry
{
    public enum GeometryType
    {
        GeometryType_None,
        GeometryType_Point,
        GeometryType_LineString,
        GeometryType_Polygon,
        GeometryType_MultiPoint,
        GeometryType_MultiLineString,
        GeometryType_MultiPolygon,
        GeometryType_MultiGeometry
    }

    public interface IEnvelope
    {
        double MinX { get; }
        double MinY { get; }
        double MaxX { get; }
        double MaxY { get; }
    }

    public interface IDirectPosition
    {
        double X { get; }
        double Y { get; }
    }

    public interface IDirectPositionCollection : IEnumerable
    {
        int Count { get; }
        IDirectPosition this[int index] { get; }
    }

    public interface IGeometry : IDisposable
    {
        IEnvelope Envelope { get; }
        string Text { get; }
        GeometryType DerivedType { get; }
    }

    public interface ILinearRing : IDisposable
    {
        IEnvelope Envelope { get; }
        IDirectPositionCollection Positions { get; }
    }

    public interface ILineString : IGeometry
    {
        IDirectPositionCollection Positions { get; }
    }

    /// <summary>
    /// Only the exterior ring is reachable in this stub. FDO's IPolygon also gives the number of
    /// interior rings and each interior ring.
    /// </summary>
    public interface IPolygon : IGeometry
    {
        ILinearRing ExteriorRing { get; }
    }

    public interface IPoint : IGeometry
    {
        IDirectPosition Position { get; }
    }

    public interface IMultiLineString : IGeometry
    {
        int Count { get; }
        ILineString this[int index] { get; }
    }

    /// <summary>
    /// This stub interface adds nothing to IGeometry. FDO's IMultiPolygon also gives a count and
    /// indexed access to its polygons.
    /// </summary>
    public interface IMultiPolygon : IGeometry
    {
    }

    public class FgfGeometryFactory : IDisposable
    {
        /// <summary>Geometrie aus dem Binärformat (hier WKB).</summary>
        public IGeometry CreateGeometryFromFgf(byte[] fgf)
        {
            if (fgf == null)
                throw new ArgumentNullException("fgf");
            return GeometrieImp.Huelle(new WKBReader().Read(fgf));
        }

        /// <summary>Geometrie aus WKT.</summary>
        public IGeometry CreateGeometry(string wkt)
        {
            return GeometrieImp.Huelle(new WKTReader().Read(wkt));
        }

        public byte[] GetFgf(IGeometry geometry)
        {
            return new WKBWriter().Write(GeometrieImp.NtsGeometrie(geometry));
        }

        public void Dispose() { }
    }

    /// <summary>Zugriff auf die NTS-Geometrie hinter einer FDO-Geometrie (für den Ersatz selbst).</summary>
    public static class GeometrieImp
    {
        public static Nts.Geometry NtsGeometrie(IGeometry g)
        {
            return ((IGeometryImp)g).Geometrie;
        }

        internal static IGeometry Huelle(Nts.Geometry g)
        {
            switch (g)
            {
                case Nts.Point p: return new IPointImp(p);
                case Nts.LineString l: return new ILineStringImp(l);
                case Nts.Polygon p: return new IPolygonImp(p);
                case Nts.MultiPolygon m: return new IMultiPolygonImp(m);
                case Nts.MultiLineString m: return new IMultiLineStringImp(m);
                default: return new IGeometryImp(g);
            }
        }
    }

    internal class EnvelopeImp : IEnvelope
    {
        private readonly Nts.Envelope m_Env;
        public EnvelopeImp(Nts.Envelope env) { m_Env = env; }
        public double MinX => m_Env.MinX;
        public double MinY => m_Env.MinY;
        public double MaxX => m_Env.MaxX;
        public double MaxY => m_Env.MaxY;
    }

    internal class DirectPositionImp : IDirectPosition
    {
        public DirectPositionImp(Nts.Coordinate c) { X = c.X; Y = c.Y; }
        public double X { get; }
        public double Y { get; }
    }

    internal class DirectPositionCollectionImp : IDirectPositionCollection
    {
        private readonly List<IDirectPosition> m_Liste = new List<IDirectPosition>();
        public DirectPositionCollectionImp(Nts.Coordinate[] koordinaten)
        {
            foreach (var c in koordinaten)
                m_Liste.Add(new DirectPositionImp(c));
        }
        public int Count => m_Liste.Count;
        public IDirectPosition this[int index] => m_Liste[index];
        public IEnumerator GetEnumerator() => m_Liste.GetEnumerator();
    }

    internal class IGeometryImp : IGeometry
    {
        internal readonly Nts.Geometry Geometrie;
        public IGeometryImp(Nts.Geometry g) { Geometrie = g; }
        public IEnvelope Envelope => new EnvelopeImp(Geometrie.EnvelopeInternal);
        public string Text => Geometrie.AsText();
        public GeometryType DerivedType
        {
            get
            {
                switch (Geometrie.OgcGeometryType)
                {
                    case NetTopologySuite.Geometries.OgcGeometryType.Point: return GeometryType.GeometryType_Point;
                    case NetTopologySuite.Geometries.OgcGeometryType.LineString: return GeometryType.GeometryType_LineString;
                    case NetTopologySuite.Geometries.OgcGeometryType.Polygon: return GeometryType.GeometryType_Polygon;
                    case NetTopologySuite.Geometries.OgcGeometryType.MultiPoint: return GeometryType.GeometryType_MultiPoint;
                    case NetTopologySuite.Geometries.OgcGeometryType.MultiLineString: return GeometryType.GeometryType_MultiLineString;
                    case NetTopologySuite.Geometries.OgcGeometryType.MultiPolygon: return GeometryType.GeometryType_MultiPolygon;
                    default: return GeometryType.GeometryType_MultiGeometry;
                }
            }
        }
        /// <summary>
        /// Dispose does nothing in this stub; the wrapped NetTopologySuite geometry is left to the
        /// garbage collector. FDO's geometry objects release their native object on Dispose.
        /// </summary>
        public void Dispose() { }
    }

    internal class IPointImp : IGeometryImp, IPoint
    {
        public IPointImp(Nts.Point p) : base(p) { }
        public IDirectPosition Position => new DirectPositionImp(Geometrie.Coordinate);
    }

    internal class ILineStringImp : IGeometryImp, ILineString
    {
        public ILineStringImp(Nts.LineString l) : base(l) { }
        public IDirectPositionCollection Positions => new DirectPositionCollectionImp(Geometrie.Coordinates);
    }

    internal class ILinearRingImp : ILinearRing
    {
        private readonly Nts.LineString m_Ring;
        public ILinearRingImp(Nts.LineString ring) { m_Ring = ring; }
        public IEnvelope Envelope => new EnvelopeImp(m_Ring.EnvelopeInternal);
        public IDirectPositionCollection Positions => new DirectPositionCollectionImp(m_Ring.Coordinates);
        public void Dispose() { }
    }

    internal class IPolygonImp : IGeometryImp, IPolygon
    {
        public IPolygonImp(Nts.Polygon p) : base(p) { }
        private Nts.Polygon Polygon => (Nts.Polygon)Geometrie;
        public ILinearRing ExteriorRing => new ILinearRingImp(Polygon.ExteriorRing);
    }

    internal class IMultiPolygonImp : IGeometryImp, IMultiPolygon
    {
        public IMultiPolygonImp(Nts.MultiPolygon m) : base(m) { }
    }

    internal class IMultiLineStringImp : IGeometryImp, IMultiLineString
    {
        public IMultiLineStringImp(Nts.MultiLineString m) : base(m) { }
        public int Count => Geometrie.NumGeometries;
        public ILineString this[int index] => new ILineStringImp((Nts.LineString)Geometrie.GetGeometryN(index));
    }
}
