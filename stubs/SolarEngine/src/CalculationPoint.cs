// Replacement of the solar engine, written from the add-in's calls (call sites, comments, names):
// a point on an analysed surface, its shading mask and its accumulated radiation.
using System;

namespace Autodesk.Ecotect.EcotectAPI
{
    /// <summary>
    /// A point (model feet) with the outward normal of its surface. updateShadingMask records which
    /// sky directions the shading geometry blocks; calculateInsolation then adds up, per step of the
    /// controller's time range, direct normal × cos(incidence) when the sun is up, in front of the
    /// surface and not blocked, plus diffuse horizontal × the share of the sky the point sees
    /// (isotropic sky; no ground reflection). Results are in Wh/m2.
    /// </summary>
    public class CalculationPoint : IDisposable
    {
        // Sky cells in the model frame: 18 altitude bands of 5° by 72 azimuth sectors of 5°.
        private const int Bands = 18, Sectors = 72;
        private const double Step = Math.PI / 36;

        private readonly Point3D m_normal;
        private readonly double m_ox, m_oy, m_oz, m_nx, m_ny, m_nz;
        private bool[] m_blocked;        // per cell; null: no mask yet
        private double m_skyView;        // isotropic diffuse share seen by the point (1 for a free horizontal point)
        private TriangleTree m_tree;     // the tree the mask was made from, for exact sun rays
        private float m_cumulative, m_peak, m_average;
        private bool m_valid;

        public CalculationPoint(Point3D position, Point3D normal)
        {
            m_normal = normal;
            m_ox = position.X; m_oy = position.Y; m_oz = position.Z;
            double len = Math.Sqrt(normal.X * normal.X + normal.Y * normal.Y + normal.Z * normal.Z);
            if (len > 0) { m_nx = normal.X / len; m_ny = normal.Y / len; m_nz = normal.Z / len; }
        }

        public Point3D getNormal() => m_normal;

        public bool hasShadingMask() => m_blocked != null;

        public bool hasValidValue() => m_valid;

        private static void CellDirection(int band, int sector, out double x, out double y, out double z)
        {
            double alt = (band + 0.5) * Step, az = (sector + 0.5) * Step; // azimuth clockwise from +Y
            x = Math.Cos(alt) * Math.Sin(az); y = Math.Cos(alt) * Math.Cos(az); z = Math.Sin(alt);
        }

        /// <summary>Casts one ray per sky cell in front of the surface against the current spatial
        /// tree. The thread and point indices do not change the result. Never throws: on failure the
        /// point keeps no mask and gets no value.</summary>
        public void updateShadingMask(int threadIndex, int pointIndex)
        {
            try
            {
                TriangleTree tree = SpatialTreeUtil.Current;
                var blocked = new bool[Bands * Sectors];
                double view = 0;
                for (int b = 0; b < Bands; b++)
                {
                    double solidAngle = Step * (Math.Sin((b + 1) * Step) - Math.Sin(b * Step));
                    for (int s = 0; s < Sectors; s++)
                    {
                        CellDirection(b, s, out double x, out double y, out double z);
                        double cos = x * m_nx + y * m_ny + z * m_nz;
                        if (cos <= 0) continue; // behind the surface: no light from there
                        blocked[b * Sectors + s] = tree != null && tree.Hits(m_ox, m_oy, m_oz, x, y, z);
                        if (!blocked[b * Sectors + s]) view += cos * solidAngle / Math.PI;
                    }
                }
                m_tree = tree;
                m_skyView = view;
                m_blocked = blocked;
            }
            catch (Exception)
            {
                m_blocked = null;
                m_valid = false;
            }
        }

        private bool SunBlocked(SolarAnalysisController controller, bool[] mask, double x, double y, double z)
        {
            if (controller.ExactSunRays)
                return m_tree != null && m_tree.Hits(m_ox, m_oy, m_oz, x, y, z);
            int band = Math.Min(Bands - 1, (int)(Math.Asin(Math.Min(1, z)) / Step));
            double az = Math.Atan2(x, y);
            if (az < 0) az += 2 * Math.PI;
            return mask[band * Sectors + Math.Min(Sectors - 1, (int)(az / Step))];
        }

        /// <summary>Accumulates the controller's time range (see the class summary). Never throws:
        /// without a shading mask, or on failure, the point has no valid value.</summary>
        public void calculateInsolation(SolarAnalysisController controller)
        {
            try
            {
                m_valid = false;
                bool[] mask = m_blocked;
                if (mask == null) return;
                WeatherData weather = controller.getWeatherData();
                double total = 0, peak = 0, sunHours = 0;
                foreach (SolarAnalysisController.Step s in controller.GetSteps())
                {
                    double direct = 0;
                    if (s.SunZ > 0)
                    {
                        sunHours += s.Hours;
                        double cos = s.SunX * m_nx + s.SunY * m_ny + s.SunZ * m_nz;
                        if (cos > 0 && !SunBlocked(controller, mask, s.SunX, s.SunY, s.SunZ))
                            direct = weather.getHourlyDirectRad(s.Day, s.Hour) * cos;
                    }
                    double hourly = direct + weather.getHourlyDiffuseRad(s.Day, s.Hour) * m_skyView;
                    total += hourly * s.Hours;
                    peak = Math.Max(peak, hourly);
                }
                m_cumulative = (float)total;
                m_peak = (float)peak;
                m_average = sunHours > 0 ? (float)(total / sunHours) : 0;
                m_valid = true;
            }
            catch (Exception)
            {
                m_valid = false;
            }
        }

        /// <summary>CUMULATIVE, Insolation and NGAccumPeakIrradiation: the total, Wh/m2; PEAK: the
        /// largest hourly value, Wh/m2 in one hour; AVERAGE: the total over the hours with the sun up;
        /// kValue: the total in kWh/m2. 0 before a valid calculation.</summary>
        public float getValue(EnumResultAccumulator accumulator)
        {
            if (!m_valid) return 0;
            switch (accumulator)
            {
                case EnumResultAccumulator.PEAK: return m_peak;
                case EnumResultAccumulator.AVERAGE: return m_average;
                case EnumResultAccumulator.kValue: return m_cumulative / 1000;
                default: return m_cumulative;
            }
        }

        /// <summary>Drops the mask and the values; safe to call more than once.</summary>
        public void Dispose()
        {
            m_valid = false;
            m_blocked = null;
            m_tree = null;
        }
    }
}
