// Replacement of the solar engine, written from the add-in's calls (call sites, comments, names):
// the shading geometry (triangles in model feet) and a bounding-volume tree searched by ray.
using System;
using System.Collections.Generic;

namespace Autodesk.Ecotect.EcotectAPI
{
    /// <summary>The process-wide set of shading triangles that the next spatial tree is built from.</summary>
    public static class InputPackageUtil
    {
        internal static readonly object Lock = new object();
        internal static readonly List<double> Vertices = new List<double>(); // 9 numbers per triangle
        internal static double[] BoxMin = { double.MaxValue, double.MaxValue, double.MaxValue };
        internal static double[] BoxMax = { double.MinValue, double.MinValue, double.MinValue };

        /// <summary>Empties the triangle set and its bounding box.</summary>
        public static void ResetInputPackage()
        {
            lock (Lock)
            {
                Vertices.Clear();
                BoxMin = new[] { double.MaxValue, double.MaxValue, double.MaxValue };
                BoxMax = new[] { double.MinValue, double.MinValue, double.MinValue };
            }
        }

        /// <summary>Adds one triangle (world coordinates, feet); degenerate ones are dropped.</summary>
        public static void AddTriangle(double x1, double y1, double z1, double x2, double y2, double z2, double x3, double y3, double z3)
        {
            double[] v = { x1, y1, z1, x2, y2, z2, x3, y3, z3 };
            foreach (double c in v)
                if (double.IsNaN(c) || double.IsInfinity(c)) return;
            double ux = x2 - x1, uy = y2 - y1, uz = z2 - z1, wx = x3 - x1, wy = y3 - y1, wz = z3 - z1;
            double cx = uy * wz - uz * wy, cy = uz * wx - ux * wz, cz = ux * wy - uy * wx;
            if (cx * cx + cy * cy + cz * cz < 1e-18) return;
            lock (Lock)
            {
                Vertices.AddRange(v);
                for (int i = 0; i < 9; i++)
                {
                    BoxMin[i % 3] = Math.Min(BoxMin[i % 3], v[i]);
                    BoxMax[i % 3] = Math.Max(BoxMax[i % 3], v[i]);
                }
            }
        }

        /// <summary>Grows the bounding box by 1 ft plus 1% of its diagonal on every side, so that flat
        /// scenes have a volume; the box is the root of the spatial tree.</summary>
        public static void InflateBoundingBox()
        {
            lock (Lock)
            {
                if (Vertices.Count == 0) return;
                double d = 0;
                for (int k = 0; k < 3; k++) d += (BoxMax[k] - BoxMin[k]) * (BoxMax[k] - BoxMin[k]);
                double margin = 1 + 0.01 * Math.Sqrt(d);
                for (int k = 0; k < 3; k++) { BoxMin[k] -= margin; BoxMax[k] += margin; }
            }
        }
    }

    /// <summary>Builds the tree that the calculation points cast their rays against.</summary>
    public static class SpatialTreeUtil
    {
        private static volatile TriangleTree s_current;

        /// <summary>The tree last generated; null until then (no obstruction).</summary>
        internal static TriangleTree Current => s_current;

        /// <summary>Builds a new tree from the input package and publishes it; trees already handed
        /// to calculation points stay as they were.</summary>
        public static void GenerateSpatialTree()
        {
            lock (InputPackageUtil.Lock)
            {
                s_current = new TriangleTree(InputPackageUtil.Vertices.ToArray(), InputPackageUtil.BoxMin, InputPackageUtil.BoxMax);
            }
        }
    }

    /// <summary>An immutable bounding-volume hierarchy over triangles (median split, at most 4
    /// triangles per leaf); answers "does a ray hit anything" queries from any thread.</summary>
    internal sealed class TriangleTree
    {
        private readonly double[] m_v;      // triangle vertices, 9 per triangle
        private readonly int[] m_order;     // triangle numbers, grouped by leaf
        private readonly List<double> m_box = new List<double>(); // 6 per node
        private readonly List<int> m_node = new List<int>();      // 3 per node: left child or -1, first, count

        internal TriangleTree(double[] vertices, double[] boxMin, double[] boxMax)
        {
            m_v = vertices;
            int n = vertices.Length / 9;
            m_order = new int[n];
            for (int i = 0; i < n; i++) m_order[i] = i;
            if (n == 0) return;
            Build(0, n);
            for (int k = 0; k < 3; k++) { m_box[k] = boxMin[k]; m_box[3 + k] = boxMax[k]; } // the root is the (inflated) package box
        }

        private double Centre(int tri, int axis) => (m_v[tri * 9 + axis] + m_v[tri * 9 + 3 + axis] + m_v[tri * 9 + 6 + axis]) / 3;

        private int Build(int first, int count)
        {
            int node = m_node.Count / 3;
            double[] b = { double.MaxValue, double.MaxValue, double.MaxValue, double.MinValue, double.MinValue, double.MinValue };
            for (int i = first; i < first + count; i++)
                for (int j = 0; j < 9; j++)
                {
                    double c = m_v[m_order[i] * 9 + j];
                    b[j % 3] = Math.Min(b[j % 3], c);
                    b[3 + j % 3] = Math.Max(b[3 + j % 3], c);
                }
            m_box.AddRange(b);
            m_node.AddRange(new[] { -1, first, count });
            if (count <= 4) return node;
            int axis = 0;
            for (int k = 1; k < 3; k++)
                if (b[3 + k] - b[k] > b[3 + axis] - b[axis]) axis = k;
            Array.Sort(m_order, first, count, Comparer<int>.Create((p, q) => Centre(p, axis).CompareTo(Centre(q, axis))));
            int half = count / 2;
            int left = Build(first, half);
            int right = Build(first + half, count - half);
            m_node[node * 3] = left; // an inner node keeps its two children where a leaf keeps first, count
            m_node[node * 3 + 1] = right;
            return node;
        }

        /// <summary>True when the ray from o along the unit direction d hits a triangle farther than
        /// 0.001 ft.</summary>
        internal bool Hits(double ox, double oy, double oz, double dx, double dy, double dz)
        {
            if (m_node.Count == 0) return false;
            double ix = 1 / dx, iy = 1 / dy, iz = 1 / dz;
            var stack = new Stack<int>();
            stack.Push(0);
            while (stack.Count > 0)
            {
                int node = stack.Pop();
                if (!BoxHit(node * 6, ox, oy, oz, ix, iy, iz)) continue;
                int left = m_node[node * 3];
                if (left >= 0)
                {
                    stack.Push(left);
                    stack.Push(m_node[node * 3 + 1]);
                    continue;
                }
                int first = m_node[node * 3 + 1], count = m_node[node * 3 + 2];
                for (int i = first; i < first + count; i++)
                    if (TriangleHit(m_order[i] * 9, ox, oy, oz, dx, dy, dz)) return true;
            }
            return false;
        }

        private bool BoxHit(int b, double ox, double oy, double oz, double ix, double iy, double iz)
        {
            double t0 = 0, t1 = double.MaxValue;
            Slab(m_box[b], m_box[b + 3], ox, ix, ref t0, ref t1);
            Slab(m_box[b + 1], m_box[b + 4], oy, iy, ref t0, ref t1);
            Slab(m_box[b + 2], m_box[b + 5], oz, iz, ref t0, ref t1);
            return t0 <= t1;
        }

        private static void Slab(double min, double max, double o, double inv, ref double t0, ref double t1)
        {
            double a = (min - o) * inv, b = (max - o) * inv;
            if (double.IsNaN(a) || double.IsNaN(b)) return; // ray parallel to the slab and on its plane
            if (a > b) { double t = a; a = b; b = t; }
            t0 = Math.Max(t0, a);
            t1 = Math.Min(t1, b);
        }

        // Moeller-Trumbore ray/triangle intersection.
        private bool TriangleHit(int p, double ox, double oy, double oz, double dx, double dy, double dz)
        {
            double[] v = m_v;
            double e1x = v[p + 3] - v[p], e1y = v[p + 4] - v[p + 1], e1z = v[p + 5] - v[p + 2];
            double e2x = v[p + 6] - v[p], e2y = v[p + 7] - v[p + 1], e2z = v[p + 8] - v[p + 2];
            double px = dy * e2z - dz * e2y, py = dz * e2x - dx * e2z, pz = dx * e2y - dy * e2x;
            double det = e1x * px + e1y * py + e1z * pz;
            if (Math.Abs(det) < 1e-12) return false;
            double inv = 1 / det;
            double sx = ox - v[p], sy = oy - v[p + 1], sz = oz - v[p + 2];
            double u = (sx * px + sy * py + sz * pz) * inv;
            if (u < 0 || u > 1) return false;
            double qx = sy * e1z - sz * e1y, qy = sz * e1x - sx * e1z, qz = sx * e1y - sy * e1x;
            double w = (dx * qx + dy * qy + dz * qz) * inv;
            if (w < 0 || u + w > 1) return false;
            double t = (e2x * qx + e2y * qy + e2z * qz) * inv;
            return t > 0.001;
        }
    }
}
