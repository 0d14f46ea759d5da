namespace ClimateData
{
    /// <summary>
    /// One hour of the climate server's weather: month, day, hour of day, diffuse horizontal,
    /// direct normal and global horizontal irradiance (Wh/m2) and total sky cover (tenths).
    /// Public fields so that XmlSerializer reads and writes them by these names.
    /// </summary>
    public class WeatherDataHour
    {
        public int mo;
        public int dy;
        public int hd;
        public double dhi;
        public double dni;
        public double ghi;
        public double tsc;
    }

    /// <summary>
    /// A station entry of an ArrayOfWeatherStationShort.
    /// </summary>
    public class WeatherStationShort
    {
    }
}
