// Replacement of the solar engine, written from the add-in's calls (call sites, comments, names):
// hourly weather read from a plain text file, and the distance between two places on the earth.
using System;
using System.Globalization;
using System.IO;

namespace Autodesk.Ecotect.EcotectAPI
{
    /// <summary>
    /// A year of hourly direct normal and diffuse horizontal radiation (Wh/m2), indexed by day
    /// (0..364) and hour (0..23, the hour from i to i+1 local standard time).
    /// File format: one line per hour, whitespace- or comma-separated, the first five numbers being
    /// month, day, hour (1..24, hour ending), direct normal, diffuse horizontal. Lines that do not
    /// start with a digit are not data; such a line may name the station's place as
    /// "latitude &lt;deg&gt; longitude &lt;deg&gt;" (north and east positive; '=' or ':' may separate).
    /// 29 February is skipped. Without that line the station's latitude and longitude are NaN.
    /// </summary>
    public class WeatherData
    {
        private static readonly int[] DaysBefore = { 0, 31, 59, 90, 120, 151, 181, 212, 243, 273, 304, 334, 365 };
        private float[] m_direct = new float[365 * 24];
        private float[] m_diffuse = new float[365 * 24];
        private double m_lat = double.NaN, m_lon = double.NaN;

        /// <summary>Loads the file; the int is not used. On failure the data stay as they were,
        /// the status tells why and false is returned; it never throws.</summary>
        public bool loadFile_WEA(string path, int flags, ref EnumResultLoadWeatherData status)
        {
            try
            {
                if (string.IsNullOrEmpty(path) || !File.Exists(path))
                {
                    status = EnumResultLoadWeatherData.FileNotFound;
                    return false;
                }
                float[] direct = new float[365 * 24], diffuse = new float[365 * 24];
                double lat = double.NaN, lon = double.NaN;
                int rows = 0;
                char[] separators = { ' ', '\t', ',', ';', '=', ':' };
                foreach (string raw in File.ReadLines(path))
                {
                    string line = raw.Trim();
                    string[] f = line.Split(separators, StringSplitOptions.RemoveEmptyEntries);
                    if (line.Length == 0 || !char.IsDigit(line[0]))
                    {
                        for (int i = 0; i + 1 < f.Length; i++)
                        {
                            string key = f[i].ToLowerInvariant();
                            if (key.StartsWith("lat") && TryNumber(f[i + 1], out double v)) lat = v * Math.PI / 180;
                            else if (key.StartsWith("lon") && TryNumber(f[i + 1], out v)) lon = v * Math.PI / 180;
                        }
                        continue;
                    }
                    if (f.Length < 5 || !int.TryParse(f[0], out int month) || !int.TryParse(f[1], out int day)
                        || !int.TryParse(f[2], out int hour) || !TryNumber(f[3], out double dni) || !TryNumber(f[4], out double dhi)
                        || month < 1 || month > 12 || hour < 1 || hour > 24 || day < 1)
                        continue;
                    if (month == 2 && day == 29) continue;
                    if (DaysBefore[month - 1] + day > DaysBefore[month]) continue;
                    int index = (DaysBefore[month - 1] + day - 1) * 24 + hour - 1;
                    direct[index] = (float)Math.Max(0, dni);
                    diffuse[index] = (float)Math.Max(0, dhi);
                    rows++;
                }
                if (rows == 0)
                {
                    status = EnumResultLoadWeatherData.InvalidFormat;
                    return false;
                }
                m_direct = direct; m_diffuse = diffuse; m_lat = lat; m_lon = lon;
                status = EnumResultLoadWeatherData.Success;
                return true;
            }
            catch (Exception)
            {
                status = EnumResultLoadWeatherData.InvalidFormat;
                return false;
            }
        }

        private static bool TryNumber(string s, out double v) =>
            double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v) && !double.IsNaN(v) && !double.IsInfinity(v);

        /// <summary>Station latitude in radians (north positive), NaN when the file does not give it.</summary>
        public double getLatitudeInRadians() => m_lat;

        /// <summary>Station longitude in radians (east positive), NaN when the file does not give it.</summary>
        public double getLongitudeInRadians() => m_lon;

        private static int Index(int day, int hour) => (day < 0 || day >= 365 || hour < 0 || hour >= 24) ? -1 : day * 24 + hour;

        /// <summary>Direct normal radiation of the hour, Wh/m2; 0 out of range.</summary>
        public float getHourlyDirectRad(int day, int hour) { int i = Index(day, hour); return i < 0 ? 0 : m_direct[i]; }

        /// <summary>Diffuse horizontal radiation of the hour, Wh/m2; 0 out of range.</summary>
        public float getHourlyDiffuseRad(int day, int hour) { int i = Index(day, hour); return i < 0 ? 0 : m_diffuse[i]; }

        /// <summary>Sets the direct normal radiation of the hour; ignored out of range.</summary>
        public void setHourlyDirectRad(int day, int hour, float value) { int i = Index(day, hour); if (i >= 0) m_direct[i] = Math.Max(0, value); }

        /// <summary>Sets the diffuse horizontal radiation of the hour; ignored out of range.</summary>
        public void setHourlyDiffuseRad(int day, int hour, float value) { int i = Index(day, hour); if (i >= 0) m_diffuse[i] = Math.Max(0, value); }
    }

    /// <summary>A place on the earth; distances along a great circle.</summary>
    public class SolarPosition
    {
        private double m_lat, m_lon;

        /// <summary>Latitude and longitude in radians.</summary>
        public void setLocation(double latitude, double longitude) { m_lat = latitude; m_lon = longitude; }

        /// <summary>Great-circle distance in metres (haversine, earth radius 6 371 000 m) from this
        /// place to the given one (radians). NaN when either place is unknown (NaN).</summary>
        public double calculateDistanceFrom(double latitude, double longitude)
        {
            double a = Math.Pow(Math.Sin((latitude - m_lat) / 2), 2)
                + Math.Cos(m_lat) * Math.Cos(latitude) * Math.Pow(Math.Sin((longitude - m_lon) / 2), 2);
            return 2 * 6371000.0 * Math.Asin(Math.Sqrt(Math.Min(1, a)));
        }
    }
}
