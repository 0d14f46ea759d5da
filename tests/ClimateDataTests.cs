/*
 * Starts a local climate server for the tests and checks ClimateServerUtil against it. The fixture
 * binds a free loopback port and publishes the server's URL in CLIMATE_SERVER_URL; the code under
 * test reads the server address from there, so one test points it at a dead port and then sets it
 * back. The tests cover station lookup, the hourly data file, splitting a loaded year into days,
 * hour lookups, best-hour and sampled-day selection, calls made from a Windows Forms message loop,
 * and an unreachable server.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ClimateData;
using ClimateData.ThorServiceV2;
using Xunit;

namespace Tests
{
    /// <summary>Starts the local climate server on a free port and points CLIMATE_SERVER_URL at it.</summary>
    public sealed class ClimateServerFixture : IDisposable
    {
        readonly HttpListener server;

        public ClimateServerFixture()
        {
            // The path part of the URL is fixed; only the port differs between runs.
            Url = "http://127.0.0.1:" + FreePort() + "/v2/ThorService.svc";
            server = ClimateServer.Program.Start(new Uri(Url).Port);
            Environment.SetEnvironmentVariable("CLIMATE_SERVER_URL", Url);
        }

        public string Url { get; }

        public static int FreePort()
        {
            // Binding port 0 lets the system choose an unused port, which is read back and freed
            // for the server.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Dispose()
        {
            server.Close();
            // Cleared so that no later code reaches a server that has stopped.
            Environment.SetEnvironmentVariable("CLIMATE_SERVER_URL", null);
        }
    }

    [CollectionDefinition("ClimateServer")]
    public class ClimateServerCollection : ICollectionFixture<ClimateServerFixture> { }

    [Collection("ClimateServer")]
    public class ClimateDataTests
    {
        readonly ClimateServerFixture server;

        public ClimateDataTests(ClimateServerFixture server)
        {
            this.server = server;
        }

        static ClimateServerUtil Boston()
        {
            var climate = new ClimateServerUtil();
            // LoadWeatherData returns true when the year was fetched and loaded.
            Assert.True(climate.LoadWeatherData("70001"));
            return climate;
        }

        [Fact]
        public void GetStationsGivesTheNearestStationsInOrderOfDistance()
        {
            Station[] stations = new ClimateServerUtil().GetStations(42.36f, -71.06f, 3);

            // The three nearest stations to the given point, nearest first.
            Assert.Equal(new[] { 70001, 70002, 70006 }, stations.Select(s => s.Id));
            Assert.Equal(2010, stations[0].DataYears.Last());
            Assert.Equal("Boston", stations[0].City);
            Assert.True(stations[1].Distance < stations[2].Distance);
        }

        [Fact]
        public void GetDataFileGivesAYearOfHourlyDirectAndDiffuseText()
        {
            byte[] file = new ClimateServerUtil().GetDataFile(70001, 2010, WeatherDataFileFormat.MRA);

            string[][] rows = Encoding.ASCII.GetString(file).Split('\n')
                .Where(l => l.Length > 0 && char.IsDigit(l[0])).Select(l => l.Split(' ')).ToArray();
            // 8760 = 365 × 24 rows: one for each hour of a non-leap year.
            Assert.Equal(8760, rows.Length);
            // The first row is month 1, day 1, hour 1, with zero in both value columns.
            Assert.Equal(new[] { "1", "1", "1", "0", "0" }, rows[0]);
            // The file numbers hours 1 to 24, so the last row is December 31, hour 24.
            Assert.Equal(new[] { "12", "31", "24" }, rows[8759].Take(3));
            // 172 × 24 − 12 = 4116, that is 171 whole days of 24 rows plus 12, so a midday row of
            // day 172; field 3 is the first value after month, day and hour.
            Assert.True(double.Parse(rows[172 * 24 - 12][3]) > 0); // June 21, 11:00-12:00
            // A year with no data gives an empty array, not an exception.
            Assert.Empty(new ClimateServerUtil().GetDataFile(70001, 1990, WeatherDataFileFormat.MRA));
        }

        [Fact]
        public void LoadWeatherDataSplitsTheYearIntoDaysOfTwentyFourHours()
        {
            ClimateServerUtil climate = Boston();

            Assert.Equal(Enumerable.Range(1, 365), climate.WeatherDataByDays.Keys.OrderBy(k => k));
            Assert.All(climate.WeatherDataByDays.Values, hours => Assert.Equal(24, hours.Count));
            WeatherDataHour last = climate.WeatherDataByDays[365][23];
            // The file's last row is hour 24, but the test expects hd 23 on the last loaded hour,
            // so loaded hours count from 0.
            Assert.Equal(new[] { 12, 31, 23 }, new[] { last.mo, last.dy, last.hd });
            Assert.False(climate.IsLeapYear());
        }

        [Fact]
        public void GetClosestWeatherStationIdGivesTheNearestOrTheNearestTmyStation()
        {
            var climate = new ClimateServerUtil();

            Assert.Equal("70005", climate.GetClosestWeatherStationId(51.5, -0.1));
            Assert.Equal("70001", climate.GetClosestWeatherStationId(51.5, -0.1, useTMY: true));
        }

        [Fact]
        public void IrradianceLookUpsReadTheHourOfTheDate()
        {
            ClimateServerUtil climate = Boston();
            var noon = new DateTime(2010, 6, 21, 12, 0, 0);
            // Day 172 is June 21 in 2010, and index 12 is the hour the noon lookups below read.
            WeatherDataHour hour = climate.WeatherDataByDays[172][12];

            Assert.True(hour.dni > 0 && hour.dhi > 0);
            Assert.Equal(hour.dni, climate.GetDirectNormalIrradiance(noon));
            Assert.Equal(hour.dhi, climate.GetDiffuseHorizontalIrradiance(noon));
            Assert.Equal(hour.ghi, climate.GetGlobalHorizontalIrradiance(172, 12));
            // Eleven hours before noon is 1:00, a night hour with zero global irradiance.
            Assert.Equal(0, climate.GetGlobalHorizontalIrradiance(noon.AddHours(-11)));
            Assert.Equal(noon, climate.GetDateTime(hour));
        }

        [Fact]
        public void GetBestHourPicksTheClearestHourNearTheDateEvenInEarlyJanuary()
        {
            ClimateServerUtil climate = Boston();

            // March 23 is day 82; the search looks at days 78..85 first.
            Assert.True(climate.GetBestHour(new DateTime(2010, 3, 23), 12, out WeatherDataHour march));
            WeatherDataHour clearest = Enumerable.Range(78, 8).Select(d => climate.WeatherDataByDays[d][12])
                .Where(h => h.tsc == 0).OrderBy(h => h.ghi).Last();
            Assert.Same(clearest, march);
            // Day 3 is too close to the start of the year for a search window on both sides, yet
            // the hour returned must still be in January.
            Assert.True(climate.GetBestHour(new DateTime(2010, 1, 3), 12, out WeatherDataHour january));
            Assert.Equal(1, january.mo);
            Assert.True(climate.GetBestDay(new DateTime(2010, 1, 1), out WeatherDataHour am, out WeatherDataHour pm));
            Assert.Equal(new[] { 9, 15 }, new[] { am.hd, pm.hd });
        }

        [Fact]
        public void GetSampledDayHoursTakesTheHoursOfAverageOrMedianDays()
        {
            ClimateServerUtil climate = Boston();

            // By default twelve days are sampled, each with all its hours.
            var hours = climate.GetSampledDayHours(sampleType: ClimateServerUtil.SampleType.Average);
            // 120 = 12 days × 10 hours, the hours 8 to 17 checked below.
            Assert.Equal(120, hours.Count);
            Assert.Equal(120, climate.GetSampledDayHours(sampleType: ClimateServerUtil.SampleType.Median, numDays: 12).Count);
            Assert.All(hours, h => Assert.InRange(h.hd, 8, 17));
            var daylight = climate.GetSampledDayHours(sampleType: ClimateServerUtil.SampleType.Average, numDays: 12, onlyDay: true, minGLux: 30000);
            // With the 30000 threshold some hours remain but not all 120, so the filter really
            // drops hours.
            Assert.InRange(daylight.Count, 1, 119);
            // 30000 × 0.0079 = 237: the ghi threshold that minGLux = 30000 gives.
            Assert.All(daylight, h => Assert.True(h.ghi > 30000 * .0079));
            // With no arguments every day is taken: 365 × 10 = 3650 hours.
            Assert.Equal(365 * 10, climate.GetSampledDayHours().Count);
        }

        [Fact]
        public void ServerCallsFromAWindowsFormsMessageLoopReturnData()
        {
            int returned = 0;
            // Runs ten server calls from timer ticks on an STA thread with its own message loop,
            // as an add-in dialog would.
            var thread = new Thread(() =>
            {
                var form = new Form();
                var timer = new System.Windows.Forms.Timer { Interval = 10 };
                timer.Tick += (s, e) =>
                {
                    timer.Stop();
                    var climate = new ClimateServerUtil();
                    if (climate.GetStations(-33.9f, 151.2f, 1).Length == 1 && climate.GetDataFile(70012, 2010, WeatherDataFileFormat.MRA).Length > 0)
                        returned++;
                    // Restarts the timer until ten calls have returned, then closes the form so
                    // that Application.Run ends and the thread can be joined.
                    if (returned < 10) timer.Start(); else form.Close();
                };
                form.Load += (s, e) => timer.Start();
                Application.Run(form);
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // If a call waited for a reply that only the blocked message loop could deliver, the
            // thread would not end within 50 seconds.
            Assert.True(thread.Join(TimeSpan.FromSeconds(50)), "a call waited for its reply on the blocked message loop");
            Assert.Equal(10, returned);
        }

        [Fact]
        public void AnUnreachableServerGivesNoStationsAndNoWeather()
        {
            // A port just freed by the probe, so nothing is listening at the address.
            Environment.SetEnvironmentVariable("CLIMATE_SERVER_URL", "http://127.0.0.1:" + ClimateServerFixture.FreePort() + "/v2/ThorService.svc");
            try
            {
                var climate = new ClimateServerUtil();
                Assert.Empty(climate.GetStations(42.36, -71.06, 1));
                Assert.False(climate.LoadWeatherData("70001"));
            }
            finally
            {
                // Restores the fixture's URL so that the following tests reach the server again.
                Environment.SetEnvironmentVariable("CLIMATE_SERVER_URL", server.Url);
            }
        }
    }
}
