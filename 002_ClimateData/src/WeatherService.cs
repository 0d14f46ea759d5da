using System;
using System.ServiceModel;
using System.Threading;
using System.Xml;
using ClimateData.ThorServiceV2;

namespace ClimateData
{
    /// <summary>
    /// The climate server's address: the environment variable CLIMATE_SERVER_URL, else the
    /// address the generated client names.
    /// </summary>
    internal static class ClimateServerAddress
    {
        public static string Url
        {
            get
            {
                string url = Environment.GetEnvironmentVariable("CLIMATE_SERVER_URL");
                return string.IsNullOrEmpty(url) ? "http://climateserver.example/v2/ThorService.svc" : url.TrimEnd('/');
            }
        }
    }

    /// <summary>
    /// Synchronous SOAP calls to the climate server through a channel on IWeatherService
    /// (the generated Task-based client does not run under Mono).
    /// </summary>
    public class WeatherService : IWeatherService
    {
        private static T Call<T>(Func<IWeatherService, T> operation)
        {
            BasicHttpBinding binding = new BasicHttpBinding();
            binding.MaxBufferSize = int.MaxValue;
            binding.MaxReceivedMessageSize = int.MaxValue;
            binding.ReaderQuotas = XmlDictionaryReaderQuotas.Max;
            ChannelFactory<IWeatherService> factory = new ChannelFactory<IWeatherService>(binding, new EndpointAddress(ClimateServerAddress.Url));
            // Mono's channel hands its reply to the caller's synchronization context, which this call blocks.
            SynchronizationContext context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                return operation(factory.CreateChannel());
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(context);
                factory.Abort();
            }
        }

        public string GetServiceInfo(bool crash) => Call(c => c.GetServiceInfo(crash));
        public Station[] GetStations(double latitude, double longitude, int count) => Call(c => c.GetStations(latitude, longitude, count));
        public float[] GetMonthlyAvgs(int stationId, int year, string wxVariable) => Call(c => c.GetMonthlyAvgs(stationId, year, wxVariable));
        public byte[] GetDataFile(int stationId, int year, WeatherDataFileFormat fileFormat) => Call(c => c.GetDataFile(stationId, year, fileFormat));
        public bool HasDetailedData(int stationId) => Call(c => c.HasDetailedData(stationId));
        public string GetClimateZone(int stationId, int year) => Call(c => c.GetClimateZone(stationId, year));
    }
}
