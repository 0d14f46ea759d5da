// Replacement of the solar engine, written from the add-in's calls (call sites, comments, names):
// the site and sun (CumulativeSky) and the analysis set-up shared by all calculation points.
using System;
using System.Collections.Generic;

namespace Autodesk.Ecotect.EcotectAPI
{
    /// <summary>
    /// Site, north offset and daylight saving; gives the sun direction in the model frame
    /// (X east, Y project north, Z up). The sky is isotropic: diffuse light comes evenly from it.
    /// </summary>
    public class CumulativeSky
    {
        private double m_lat, m_lon, m_meridian, m_north;
        private bool m_dst;
        internal int Version; // changes with every setter, so the controller recomputes its hours

        /// <summary>Latitude (north +), longitude (east +) and the time zone's standard meridian
        /// (time zone hours × 15°, east +), all in radians.</summary>
        public void setLocation(float latitude, float longitude, float timeZone)
        {
            m_lat = latitude; m_lon = longitude; m_meridian = timeZone; Version++;
        }

        /// <summary>Angle in radians, counter-clockwise seen from above, from project north (the
        /// model's +Y) to true north.</summary>
        public void setNorthOffset(float angle) { m_north = angle; Version++; }

        /// <summary>When true, clock hours are one hour ahead of standard time from day 70 to day 307
        /// (northern latitudes) or from day 277 to day 94 (southern latitudes).</summary>
        public void setDaylightSavingTime(bool useDst) { m_dst = useDst; Version++; }

        internal bool IsDaylightSaving(int dayOfYear) =>
            m_dst && (m_lat >= 0 ? dayOfYear >= 70 && dayOfYear < 307 : dayOfYear >= 277 || dayOfYear < 94);

        /// <summary>Unit vector towards the sun (model frame) on day 1..365 at the given local
        /// standard time in hours; Z &lt;= 0 when the sun is below the horizon. Declination and equation
        /// of time from the usual Fourier series of the day angle.</summary>
        internal void SunDirection(int dayOfYear, double standardHour, out double x, out double y, out double z)
        {
            double g = 2 * Math.PI / 365 * (dayOfYear - 1 + (standardHour - 12) / 24);
            double eotMinutes = 229.18 * (0.000075 + 0.001868 * Math.Cos(g) - 0.032077 * Math.Sin(g)
                - 0.014615 * Math.Cos(2 * g) - 0.040849 * Math.Sin(2 * g));
            double decl = 0.006918 - 0.399912 * Math.Cos(g) + 0.070257 * Math.Sin(g) - 0.006758 * Math.Cos(2 * g)
                + 0.000907 * Math.Sin(2 * g) - 0.002697 * Math.Cos(3 * g) + 0.00148 * Math.Sin(3 * g);
            double solarHour = standardHour + eotMinutes / 60 + (m_lon - m_meridian) * 12 / Math.PI;
            double h = (solarHour - 12) * Math.PI / 12; // hour angle, afternoon positive
            double up = Math.Sin(m_lat) * Math.Sin(decl) + Math.Cos(m_lat) * Math.Cos(decl) * Math.Cos(h);
            double east = -Math.Cos(decl) * Math.Sin(h);
            double north = Math.Cos(m_lat) * Math.Sin(decl) - Math.Sin(m_lat) * Math.Cos(decl) * Math.Cos(h);
            // true north -> project north: turn by the offset
            x = east * Math.Cos(m_north) - north * Math.Sin(m_north);
            y = east * Math.Sin(m_north) + north * Math.Cos(m_north);
            z = up;
        }
    }

    /// <summary>The analysis set-up: sky, weather, calculation method and time range. Read by the
    /// worker threads, which only read it.</summary>
    public class SolarAnalysisController : IDisposable
    {
        /// <summary>One time step: the weather hour it falls in, its length in hours and the sun.</summary>
        internal struct Step
        {
            internal int Day, Hour;
            internal double Hours, SunX, SunY, SunZ;
        }

        private readonly CumulativeSky m_sky = new CumulativeSky();
        private readonly WeatherData m_weather = new WeatherData();
        private readonly object m_lock = new object();
        private EnumCalculationMethod m_method = EnumCalculationMethod.METHOD_PROXY;
        private float m_startHour = 0, m_endHour = 24, m_increment = 1;
        private int m_startDay = 1, m_endDay = 365, m_specVersion, m_builtSpec = -1, m_builtSky = -1;
        private Step[] m_steps;

        public CumulativeSky getCumulativeSky() => m_sky;

        public WeatherData getWeatherData() => m_weather;

        public void setSolarCalculationMethod(EnumCalculationMethod method) { m_method = method; }

        /// <summary>True when calculateInsolation casts a ray towards the sun for each step, false
        /// when it looks the sun up in the shading mask.</summary>
        internal bool ExactSunRays => m_method != EnumCalculationMethod.METHOD_PROXY && m_method != EnumCalculationMethod.NGSiliconWithLimits;

        /// <summary>Loads the weather file (the format is described at WeatherData) into this
        /// controller's weather; false with an error status when it cannot.</summary>
        public bool setWeatherFile(string path, ref EnumResultLoadWeatherData result) => m_weather.loadFile_WEA(path, 0, ref result);

        /// <summary>
        /// Time range in local clock hours (e.g. 9.5 for 9:30) and days of the year (1..366, 366 is
        /// taken as 365). Each step covers [h, h + increment) hours (increment in hours, 1 if not
        /// positive) for h from startHour while h &lt; endHour; an end at or before the start runs past
        /// midnight. Days run from startDay to endDay inclusive, past day 365 into day 1 when the end
        /// is before the start. The sun is taken at the middle of each step.
        /// </summary>
        public void setTimeSpec(float startHour, float endHour, float increment, int startDay, int endDay)
        {
            lock (m_lock)
            {
                m_startHour = startHour; m_endHour = endHour; m_increment = increment > 0 ? increment : 1;
                m_startDay = Math.Min(Math.Max(startDay, 1), 365); m_endDay = Math.Min(Math.Max(endDay, 1), 365);
                m_specVersion++;
            }
        }

        /// <summary>The steps of the time range, computed once per set-up.</summary>
        internal Step[] GetSteps()
        {
            lock (m_lock)
            {
                if (m_steps != null && m_builtSpec == m_specVersion && m_builtSky == m_sky.Version) return m_steps;
                var steps = new List<Step>();
                float end = m_endHour > m_startHour ? m_endHour : m_endHour + 24;
                int days = (m_endDay - m_startDay + 365) % 365 + 1;
                for (int i = 0; i < days; i++)
                {
                    int day = (m_startDay - 1 + i) % 365 + 1;
                    double dst = m_sky.IsDaylightSaving(day) ? 1 : 0;
                    for (double h = m_startHour; h < end - 1e-6; h += m_increment)
                    {
                        double len = Math.Min(m_increment, end - h);
                        // absolute standard time from 1 January 0:00, in hours, wrapped into the year
                        double t = (day - 1) * 24 + h + len / 2 - dst;
                        t = ((t % 8760) + 8760) % 8760;
                        var s = new Step { Day = (int)(t / 24), Hour = (int)(t % 24), Hours = len };
                        m_sky.SunDirection(s.Day + 1, t % 24, out s.SunX, out s.SunY, out s.SunZ);
                        steps.Add(s);
                    }
                }
                m_steps = steps.ToArray();
                m_builtSpec = m_specVersion;
                m_builtSky = m_sky.Version;
                return m_steps;
            }
        }

        public void Dispose() { m_steps = null; }
    }
}
