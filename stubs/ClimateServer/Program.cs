// Stands in for the climate server: a small local replacement that answers what ClimateData's
// clients ask, over HTTP on 127.0.0.1 (start: mono ClimateServer.exe <port>; base address
// http://127.0.0.1:<port>/v2/ThorService.svc, which clients take from CLIMATE_SERVER_URL).
//   POST (SOAP 1.1, in the namespace of the generated client's contract)
//     GetStations(latitude, longitude, count): the count nearest stations of stations.csv by
//       great-circle distance, Station members in alphabetical order (Mono's reader needs that).
//     GetDataFile(stationId, year, format=MRA): the station's year of hourly weather, base64, in
//       the plain hourly text format below. Anything else: a SOAP fault with HTTP 500.
//   GET <base>/weather/<stationId>?fields=dhi,dni,tsc,ghi: the same year as an
//     ArrayOfWeatherDataHour XML document (mo, dy, hd and the asked fields).
// Hourly text format (GetDataFile): a header line starting with '#', a line "latitude <deg> longitude
// <deg>" (the station's location), then 8760 lines, one per
// hour of a non-leap year, "month day hour DNI DHI" separated by single spaces: month 1-12,
// day 1-31, hour 1-24 (hour ending, local standard time: hour 1 is 00:00-01:00), direct normal
// and diffuse horizontal irradiance in whole Wh/m2. The XML's hd is the same 1-24 hour.
// No recorded data: the values are this server's own computation from the station's latitude,
// longitude and time zone, a clear-sky model (sun position at mid-hour, Kasten-Young air mass,
// DNI = I0 * 0.7^(AM^0.678), clear diffuse = 0.1 * DNI) and a fixed ten-day cloud pattern (sky
// cover in tenths; GHI scaled by 1 - 0.75 c^3.4, DNI by 1 - c). Every year gives the same values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;

namespace ClimateServer
{
    public class Station
    {
        public int Id, TimeZone;
        public string Name, Type;
        public double Latitude, Longitude;
        public int[] Years;
    }

    public class Hour
    {
        public int Month, Day, HourEnding;
        public double Dni, Dhi, Ghi, SkyCover;
    }

    public static class Program
    {
        const string Ns = "http://climateserver.autodesk.com";
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        static readonly int[] CloudPattern = { 0, 0, 3, 7, 10, 5, 0, 2, 8, 4 };
        static List<Station> stations;

        public static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            Start(port);
            Console.WriteLine("Climate server listening on http://127.0.0.1:" + port + "/v2/ThorService.svc");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Starts answering on the port; stop with the listener's Close.</summary>
        public static HttpListener Start(int port)
        {
            string dir = Path.GetDirectoryName(new Uri(typeof(Program).Assembly.CodeBase).LocalPath);
            stations = File.ReadAllLines(Path.Combine(dir, "stations.csv"))
                .Where(l => l.Length > 0 && char.IsDigit(l[0]))
                .Select(l => l.Split(','))
                .Select(f => new Station { Id = int.Parse(f[0]), Name = f[1], Latitude = double.Parse(f[2], Inv), Longitude = double.Parse(f[3], Inv),
                    TimeZone = int.Parse(f[4]), Type = f[5], Years = f[6].Split(';').Select(int.Parse).ToArray() })
                .ToList();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch { return; }
                    try { Answer(context); }
                    catch (Exception e) { Console.WriteLine("Climate server: " + e.Message); }
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        static void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            int status = 200;
            string body;
            string[] path = request.Url.AbsolutePath.TrimEnd('/').Split('/');
            if (request.HttpMethod == "GET" && path.Length >= 2 && path[path.Length - 2] == "weather")
            {
                Station station = stations.FirstOrDefault(s => s.Id.ToString() == path[path.Length - 1]);
                if (station == null)
                    status = 404;
                body = station == null ? "" : WeatherXml(station, (request.QueryString["fields"] ?? "dhi,dni,ghi,tsc").Split(','));
            }
            else
            {
                try
                {
                    body = Envelope(Soap(request));
                }
                catch (Exception e)
                {
                    status = 500;
                    body = Envelope("<s:Fault><faultcode>s:Client</faultcode><faultstring xml:lang=\"en-US\">" + SecurityElement.Escape(e.Message) + "</faultstring></s:Fault>");
                }
            }
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        static string Envelope(string inner) =>
            "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body>" + inner + "</s:Body></s:Envelope>";

        static string Soap(HttpListenerRequest request)
        {
            var doc = new XmlDocument();
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                doc.LoadXml(reader.ReadToEnd());
            XmlElement call = doc.DocumentElement?.GetElementsByTagName("Body", "http://schemas.xmlsoap.org/soap/envelope/")
                .Cast<XmlNode>().SelectMany(b => b.ChildNodes.OfType<XmlElement>()).FirstOrDefault();
            if (call == null || call.NamespaceURI != Ns)
                throw new InvalidOperationException("Not a climate server request.");
            Func<string, string> arg = name => call[name, Ns]?.InnerText ?? throw new InvalidOperationException("Missing " + name + ".");
            if (call.LocalName == "GetStations")
                return "<GetStationsResponse xmlns=\"" + Ns + "\">" + StationsXml(double.Parse(arg("latitude"), Inv), double.Parse(arg("longitude"), Inv), int.Parse(arg("count"))) + "</GetStationsResponse>";
            if (call.LocalName == "GetDataFile")
            {
                int id = int.Parse(arg("stationId")), year = int.Parse(arg("year"));
                Station station = stations.FirstOrDefault(s => s.Id == id && s.Years.Contains(year))
                    ?? throw new InvalidOperationException("No data for station " + id + " in " + year + ".");
                if (arg("format") != "MRA")
                    throw new InvalidOperationException("Format " + arg("format") + " is not served.");
                return "<GetDataFileResponse xmlns=\"" + Ns + "\"><GetDataFileResult>" + Convert.ToBase64String(Encoding.ASCII.GetBytes(HourlyText(station, year))) + "</GetDataFileResult></GetDataFileResponse>";
            }
            throw new InvalidOperationException("Operation " + call.LocalName + " is not served.");
        }

        static string StationsXml(double latitude, double longitude, int count)
        {
            var sb = new StringBuilder("<GetStationsResult xmlns:a=\"http://schemas.datacontract.org/2004/07/ThorWCF.Contract\" xmlns:i=\"http://www.w3.org/2001/XMLSchema-instance\">");
            foreach (var s in stations.Select(s => new { s, d = Distance(latitude, longitude, s.Latitude, s.Longitude) }).OrderBy(x => x.d).Take(count))
            {
                // Members in alphabetical order.
                sb.Append("<a:Station><a:City>").Append(SecurityElement.Escape(s.s.Name)).Append("</a:City>")
                  .Append("<a:DataYears xmlns:b=\"http://schemas.microsoft.com/2003/10/Serialization/Arrays\">")
                  .Append(string.Concat(s.s.Years.Select(y => "<b:int>" + y + "</b:int>"))).Append("</a:DataYears>")
                  .Append("<a:Distance>").Append(s.d.ToString("R", Inv)).Append("</a:Distance>")
                  .Append("<a:HasDetailedData>true</a:HasDetailedData>")
                  .Append("<a:Id>").Append(s.s.Id).Append("</a:Id>")
                  .Append("<a:Latitude>").Append(s.s.Latitude.ToString("R", Inv)).Append("</a:Latitude>")
                  .Append("<a:Longitude>").Append(s.s.Longitude.ToString("R", Inv)).Append("</a:Longitude>")
                  .Append("<a:StationType>").Append(s.s.Type).Append("</a:StationType>")
                  .Append("<a:TimeZone>").Append(s.s.TimeZone).Append("</a:TimeZone></a:Station>");
            }
            return sb.Append("</GetStationsResult>").ToString();
        }

        /// <summary>Great-circle distance in km.</summary>
        static double Distance(double lat1, double lon1, double lat2, double lon2)
        {
            double r = Math.PI / 180, a = Math.Pow(Math.Sin((lat2 - lat1) * r / 2), 2)
                + Math.Cos(lat1 * r) * Math.Cos(lat2 * r) * Math.Pow(Math.Sin((lon2 - lon1) * r / 2), 2);
            return 2 * 6371 * Math.Asin(Math.Min(1, Math.Sqrt(a)));
        }

        static string HourlyText(Station station, int year)
        {
            var sb = new StringBuilder("# station " + station.Id + " " + station.Name + " " + year + ": month day hour(1-24, hour ending) DNI DHI [Wh/m2]\n")
                .Append("latitude ").Append(station.Latitude.ToString(Inv)).Append(" longitude ").Append(station.Longitude.ToString(Inv)).Append('\n');
            foreach (Hour h in Hours(station))
                sb.Append(h.Month).Append(' ').Append(h.Day).Append(' ').Append(h.HourEnding).Append(' ')
                  .Append(h.Dni.ToString(Inv)).Append(' ').Append(h.Dhi.ToString(Inv)).Append('\n');
            return sb.ToString();
        }

        static string WeatherXml(Station station, string[] fields)
        {
            var sb = new StringBuilder("<?xml version=\"1.0\" encoding=\"utf-8\"?><ArrayOfWeatherDataHour>");
            foreach (Hour h in Hours(station))
            {
                sb.Append("<WeatherDataHour><mo>").Append(h.Month).Append("</mo><dy>").Append(h.Day).Append("</dy><hd>").Append(h.HourEnding).Append("</hd>");
                var values = new Dictionary<string, double> { { "dhi", h.Dhi }, { "dni", h.Dni }, { "ghi", h.Ghi }, { "tsc", h.SkyCover } };
                foreach (string f in values.Keys.Where(fields.Contains))
                    sb.Append('<').Append(f).Append('>').Append(values[f].ToString(Inv)).Append("</").Append(f).Append('>');
                sb.Append("</WeatherDataHour>");
            }
            return sb.Append("</ArrayOfWeatherDataHour>").ToString();
        }

        /// <summary>The station's 8760 hours, computed (see the top of this file).</summary>
        public static List<Hour> Hours(Station station)
        {
            var hours = new List<Hour>();
            double rad = Math.PI / 180, phi = station.Latitude * rad;
            for (int i = 0; i < 8760; i++)
            {
                DateTime start = new DateTime(2010, 1, 1).AddHours(i);
                int n = start.DayOfYear;
                double b = 2 * Math.PI * (n - 81) / 364;
                double equationOfTime = 9.87 * Math.Sin(2 * b) - 7.53 * Math.Cos(b) - 1.5 * Math.Sin(b); // minutes
                double solarTime = start.Hour + 0.5 + (station.Longitude - 15 * station.TimeZone) / 15 + equationOfTime / 60;
                double declination = 23.45 * rad * Math.Sin(2 * Math.PI * (284 + n) / 365);
                double cosZ = Math.Sin(phi) * Math.Sin(declination) + Math.Cos(phi) * Math.Cos(declination) * Math.Cos(15 * rad * (solarTime - 12));
                double cover = CloudPattern[(n + station.Id) % CloudPattern.Length];
                double dni = 0, dhi = 0, ghi = 0;
                if (cosZ > 0.01)
                {
                    double zenith = Math.Acos(cosZ) / rad;
                    double airMass = 1 / (cosZ + 0.50572 * Math.Pow(96.07995 - zenith, -1.6364));
                    double dniClear = 1367 * (1 + 0.033 * Math.Cos(2 * Math.PI * n / 365)) * Math.Pow(0.7, Math.Pow(airMass, 0.678));
                    double ghiCloudy = (dniClear * cosZ + 0.1 * dniClear) * (1 - 0.75 * Math.Pow(cover / 10, 3.4));
                    dni = Math.Round(dniClear * (1 - cover / 10));
                    dhi = Math.Max(0, Math.Round(ghiCloudy - dni * cosZ));
                    ghi = Math.Round(dni * cosZ + dhi);
                }
                hours.Add(new Hour { Month = start.Month, Day = start.Day, HourEnding = start.Hour + 1, Dni = dni, Dhi = dhi, Ghi = ghi, SkyCover = cover });
            }
            return hours;
        }
    }
}
