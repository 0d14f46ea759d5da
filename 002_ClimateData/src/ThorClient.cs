using System;
using System.Linq;
using System.Net;
using System.Xml.Serialization;
using ClimateData.ThorServiceV2;

namespace ClimateData
{
    /// <summary>
    /// Station look-up and hourly weather from the climate server.
    /// </summary>
    public static class ThorClient
    {
        /// <summary>
        /// The id of the nearest of the server's <paramref name="count"/> nearest stations; with
        /// useTMY the nearest one that has a TMY2 file. Empty id and false when there is none.
        /// </summary>
        public static bool GetNearestStation(double latitude, double longitude, int count, out string stationId, bool useTMY)
        {
            stationId = "";
            try
            {
                Station station = new WeatherService().GetStations(latitude, longitude, count)
                    .FirstOrDefault(s => !useTMY || s.StationType == StationType.TMY2);
                if (station != null)
                    stationId = station.Id.ToString();
            }
            catch (Exception e)
            {
                Console.WriteLine("Failed to get the nearest station: " + e.Message);
            }
            return stationId.Length > 0;
        }

        /// <summary>
        /// A year of hourly weather of a station: GET [server]/weather/[stationId]?fields=[fields],
        /// an ArrayOfWeatherDataHour document. Null and false when it cannot be had.
        /// </summary>
        public static bool GetSelectedWeatherData(string stationId, string fields, out ArrayOfWeatherDataHour data)
        {
            data = null;
            try
            {
                string url = ClimateServerAddress.Url + "/weather/" + Uri.EscapeDataString(stationId) + "?fields=" + Uri.EscapeDataString(fields);
                using (WebResponse response = WebRequest.Create(url).GetResponse())
                using (var stream = response.GetResponseStream())
                {
                    data = (ArrayOfWeatherDataHour)new XmlSerializer(typeof(ArrayOfWeatherDataHour)).Deserialize(stream);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Failed to get weather data: " + e.Message);
            }
            return data != null;
        }
    }
}
