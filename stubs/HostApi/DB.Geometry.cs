// Stand-in for the host program's API (Autodesk.Revit.DB geometry): points, box solids with planar faces,
// face references, triangulation. Lengths in feet, as in the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class XYZ
    {
        public XYZ() { }
        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public double this[int index] => index == 0 ? X : index == 1 ? Y : index == 2 ? Z : throw new ArgumentOutOfRangeException(nameof(index));
        public static XYZ Zero { get; } = new XYZ();
        public static XYZ BasisX { get; } = new XYZ(1, 0, 0);
        public static XYZ BasisY { get; } = new XYZ(0, 1, 0);
        public static XYZ BasisZ { get; } = new XYZ(0, 0, 1);
        public double GetLength() => Math.Sqrt(X * X + Y * Y + Z * Z);
        public double DistanceTo(XYZ p) => (this - p).GetLength();
        public double DotProduct(XYZ p) => X * p.X + Y * p.Y + Z * p.Z;
        public XYZ CrossProduct(XYZ p) => new XYZ(Y * p.Z - Z * p.Y, Z * p.X - X * p.Z, X * p.Y - Y * p.X);
        public XYZ Normalize() => this / GetLength();
        public static XYZ operator +(XYZ a, XYZ b) => new XYZ(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static XYZ operator -(XYZ a, XYZ b) => new XYZ(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static XYZ operator -(XYZ a) => new XYZ(-a.X, -a.Y, -a.Z);
        public static XYZ operator *(XYZ a, double s) => new XYZ(a.X * s, a.Y * s, a.Z * s);
        public static XYZ operator *(double s, XYZ a) => a * s;
        public static XYZ operator /(XYZ a, double s) => new XYZ(a.X / s, a.Y / s, a.Z / s);
        public override string ToString() => $"({X:0.######}, {Y:0.######}, {Z:0.######})";
    }

    public class UV
    {
        public UV() { }
        public UV(double u, double v) { U = u; V = v; }
        public double U { get; }
        public double V { get; }
        public override string ToString() => $"({U:0.######}, {V:0.######})";
    }

    public class BoundingBoxUV
    {
        public BoundingBoxUV(double minU, double minV, double maxU, double maxV) { Min = new UV(minU, minV); Max = new UV(maxU, maxV); }
        public UV Min { get; }
        public UV Max { get; }
    }

    public enum Visibility { Visible = 0, Invisible = 1 }

    public abstract class GeometryObject
    {
        public Visibility Visibility { get; internal set; } = Visibility.Visible;
    }

    public class Options
    {
        public bool ComputeReferences { get; set; }
    }

    public class GeometryElement : GeometryObject, IEnumerable<GeometryObject>
    {
        private readonly List<GeometryObject> m_items;
        internal GeometryElement(List<GeometryObject> items) { m_items = items; }
        // The list enumerator supports Reset.
        public IEnumerator<GeometryObject> GetEnumerator() => ((IEnumerable<GeometryObject>)m_items).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>An instance of symbol geometry placed by a transform (the model file makes none).</summary>
    public class GeometryInstance : GeometryObject
    {
        internal GeometryInstance(GeometryElement symbol, Transform transform) { SymbolGeometry = symbol; Transform = transform; }
        public GeometryElement SymbolGeometry { get; }
        public Transform Transform { get; }
        /// <summary>
        /// Returns SymbolGeometry unchanged and never applies Transform, unlike Revit, whose
        /// GetInstanceGeometry gives the symbol geometry placed by the instance's transform.
        /// </summary>
        public GeometryElement GetInstanceGeometry() => SymbolGeometry;
    }

    public class Transform
    {
        public static Transform Identity { get; } = new Transform();
        public XYZ Origin { get; } = XYZ.Zero;
        /// <summary>
        /// Only adds Origin to the point, unlike Revit's Transform.OfPoint, which also applies the
        /// transform's BasisX, BasisY and BasisZ; here every transform moves points without
        /// rotating them.
        /// </summary>
        public XYZ OfPoint(XYZ point) => point + Origin;
    }

    public class Solid : GeometryObject
    {
        internal Solid(FaceArray faces, EdgeArray edges) { Faces = faces; Edges = edges; }
        public FaceArray Faces { get; }
        public EdgeArray Edges { get; }

        /// <summary>The six faces of an axis-aligned box, normals outward: 0 bottom, 1 top, 2 south (-Y),
        /// 3 east (+X), 4 north (+Y), 5 west (-X).</summary>
        internal static Solid Box(Element owner, XYZ min, XYZ max, bool withReferences)
        {
            double dx = max.X - min.X, dy = max.Y - min.Y, dz = max.Z - min.Z;
            XYZ x = XYZ.BasisX, y = XYZ.BasisY, z = XYZ.BasisZ;
            var specs = new[]
            {
                (o: min, u: y, v: x, w: dy, h: dx),
                (o: new XYZ(min.X, min.Y, max.Z), u: x, v: y, w: dx, h: dy),
                (o: min, u: x, v: z, w: dx, h: dz),
                (o: new XYZ(max.X, min.Y, min.Z), u: y, v: z, w: dy, h: dz),
                (o: new XYZ(max.X, max.Y, min.Z), u: -x, v: z, w: dx, h: dz),
                (o: new XYZ(min.X, max.Y, min.Z), u: -y, v: z, w: dy, h: dz),
            };
            var faces = new FaceArray();
            for (int i = 0; i < specs.Length; i++)
            {
                var s = specs[i];
                faces.Append(new PlanarFace(s.o, s.u, s.v, s.w, s.h, withReferences ? new Reference(owner.Id, i) : null));
            }
            var edges = new EdgeArray();
            foreach (var p in new[] { min, new XYZ(min.X, min.Y, max.Z) })
            {
                edges.Append(new Edge(p, p + x * dx)); edges.Append(new Edge(p + x * dx, p + x * dx + y * dy));
                edges.Append(new Edge(p + x * dx + y * dy, p + y * dy)); edges.Append(new Edge(p + y * dy, p));
            }
            foreach (var p in new[] { min, min + x * dx, min + x * dx + y * dy, min + y * dy })
                edges.Append(new Edge(p, p + z * dz));
            return new Solid(faces, edges);
        }
    }

    public class FaceArray : IEnumerable
    {
        private readonly List<Face> m_faces = new List<Face>();
        public int Size => m_faces.Count;
        public bool IsEmpty => m_faces.Count == 0;
        public Face this[int index] => m_faces[index];
        public void Append(Face face) => m_faces.Add(face);
        public IEnumerator GetEnumerator() => m_faces.GetEnumerator();
    }

    public abstract class Face : GeometryObject
    {
        public Reference Reference { get; internal set; }
        public abstract double Area { get; }
        public abstract EdgeArrayArray EdgeLoops { get; }
        public abstract BoundingBoxUV GetBoundingBox();
        public abstract XYZ Evaluate(UV point);
        public abstract XYZ ComputeNormal(UV point);
        public abstract bool IsInside(UV point);
        public abstract Mesh Triangulate();
    }

    /// <summary>A rectangle: Origin + u·XVector + v·YVector for u in [0, width], v in [0, height].</summary>
    public class PlanarFace : Face
    {
        private readonly double m_w, m_h;
        internal PlanarFace(XYZ origin, XYZ xVector, XYZ yVector, double width, double height, Reference reference)
        {
            Origin = origin; XVector = xVector; YVector = yVector; m_w = width; m_h = height; Reference = reference;
            FaceNormal = xVector.CrossProduct(yVector).Normalize();
        }
        public XYZ Origin { get; }
        public XYZ XVector { get; }
        public XYZ YVector { get; }
        public XYZ FaceNormal { get; }
        public override double Area => m_w * m_h;
        public override BoundingBoxUV GetBoundingBox() => new BoundingBoxUV(0, 0, m_w, m_h);
        public override XYZ Evaluate(UV p) => Origin + XVector * p.U + YVector * p.V;
        public override XYZ ComputeNormal(UV p) => FaceNormal;
        public override bool IsInside(UV p) => p.U >= -1e-9 && p.U <= m_w + 1e-9 && p.V >= -1e-9 && p.V <= m_h + 1e-9;

        private XYZ[] Corners() => new[] { Evaluate(new UV(0, 0)), Evaluate(new UV(m_w, 0)), Evaluate(new UV(m_w, m_h)), Evaluate(new UV(0, m_h)) };

        public override Mesh Triangulate()
        {
            var c = Corners();
            return new Mesh(new List<MeshTriangle> { new MeshTriangle(c[0], c[1], c[2]), new MeshTriangle(c[0], c[2], c[3]) });
        }

        public override EdgeArrayArray EdgeLoops
        {
            get
            {
                var c = Corners();
                var loop = new EdgeArray();
                for (int i = 0; i < 4; i++) loop.Append(new Edge(c[i], c[(i + 1) % 4]));
                var loops = new EdgeArrayArray();
                loops.Append(loop);
                return loops;
            }
        }
    }

    public class Edge : GeometryObject
    {
        internal Edge(XYZ start, XYZ end) { Start = start; End = end; }
        internal XYZ Start, End;
        public double ApproximateLength => Start.DistanceTo(End);
    }

    public class EdgeArray : IEnumerable
    {
        private readonly List<Edge> m_edges = new List<Edge>();
        public int Size => m_edges.Count;
        public bool IsEmpty => m_edges.Count == 0;
        public Edge this[int index] => m_edges[index];
        public void Append(Edge edge) => m_edges.Add(edge);
        public IEnumerator GetEnumerator() => m_edges.GetEnumerator();
    }

    public class EdgeArrayArray : IEnumerable
    {
        private readonly List<EdgeArray> m_loops = new List<EdgeArray>();
        public int Size => m_loops.Count;
        public bool IsEmpty => m_loops.Count == 0;
        public EdgeArray this[int index] => m_loops[index];
        public void Append(EdgeArray loop) => m_loops.Add(loop);
        public IEnumerator GetEnumerator() => m_loops.GetEnumerator();
    }

    public class Mesh : GeometryObject
    {
        private readonly List<MeshTriangle> m_triangles;
        internal Mesh(List<MeshTriangle> triangles) { m_triangles = triangles; }
        public int NumTriangles => m_triangles.Count;
        public MeshTriangle get_Triangle(int index) => m_triangles[index];
    }

    public class MeshTriangle
    {
        private readonly XYZ[] m_v;
        internal MeshTriangle(XYZ a, XYZ b, XYZ c) { m_v = new[] { a, b, c }; }
        public XYZ get_Vertex(int index) => m_v[index];
    }

    /// <summary>Points to one face of an element; equal references (same element, same face) are equal keys.</summary>
    public class Reference : IEquatable<Reference>
    {
        public Reference(ElementId elementId, int faceIndex) { ElementId = elementId; FaceIndex = faceIndex; }
        public ElementId ElementId { get; }
        /// <summary>The face's index in the element's solid (see Solid.Box).</summary>
        public int FaceIndex { get; }
        public bool Equals(Reference other) => !(other is null) && other.ElementId == ElementId && other.FaceIndex == FaceIndex;
        public override bool Equals(object obj) => Equals(obj as Reference);
        public override int GetHashCode() => ElementId.GetHashCode() * 31 + FaceIndex;
        public override string ToString() => ElementId + ":" + FaceIndex;
    }
}
