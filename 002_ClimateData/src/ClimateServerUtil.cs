/*
 * Fetches hourly weather records for one station through ThorClient, regroups them into per-day
 * hour lists, and answers lookups and day-sampling requests against that grouping. LoadWeatherData
 * fills weatherDataArray. ProcessClimateData then stamps the station id, shifts each hd by the
 * first record's hd, and calls ConvertToDayFormat to build weatherDataByDays; hour lookups then go
 * through GetWeatherDataHour, which clamps the day and indexes the day's list by hour. The
 * sampling methods pick days (fixed seasonal days, every 19th day, every day, random days, or one
 * or more days per group ranked by a WxData field) and gather their hours from sthour up to
 * enhour, each rewriting the shared running totals and averages. GetBestHour searches a widening
 * window around a date for the hour with the highest ghi, first among hours whose tsc is near
 * zero. Station lookup and data-file download go through WeatherService and return empty arrays
 * when the call throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClimateData.ThorServiceV2;

namespace ClimateData
{
    public class ClimateServerUtil
    {
        /// <summary>
        /// Chooses which field of WeatherDataHour the group-based samplers add up per day when they
        /// rank days against each other.
        /// </summary>
        public enum WxData
        {
            dhi,
            dni,
            ghi,
            tsc
        }

        /// <summary>
        /// Chooses which sampler GetSampledDayHours dispatches to.
        /// </summary>
        public enum SampleType
        {
            Median,
            Average,

            Extreme,

            Maximum,
            Minimum,

            All
        }

        public enum SampleValu 
        {
            dhi,
            dni,
            ghi,
            tsc
        }

        private ArrayOfWeatherStationShort weatherStationArray;
        /// <summary>
        /// Raw hourly records as returned by the service; ProcessClimateData writes StationId and
        /// HourOffset onto it and rewrites each record's hd in place, so the same record objects
        /// appear in weatherDataByDays.
        /// </summary>
        private ArrayOfWeatherDataHour weatherDataArray;
        /// <summary>
        /// Key is the running count of distinct days met in record order, starting at 1, not a
        /// calendar lookup; the value is a List of that day's records in file order, so after the
        /// hour shift a record's list index matches its hd when a day starts at hour 0 and has no
        /// gaps.
        /// </summary>
        private Dictionary<int, IList<WeatherDataHour>> weatherDataByDays;

        /// <summary>
        /// Running sums shared by all sampling methods: each sampler zeroes them, adds the dni,
        /// dhi, ghi and tsc of every hour it returns, and divides at the end, so they only describe
        /// the most recent sampling call.
        /// </summary>
        private double dniTotTot;
        private double dhiTotTot;
        private double ghiTotTot;

        /// <summary>
        /// Mean per returned hour, set at the end of each sampler as the matching total divided by
        /// the number of hours in its result list.
        /// </summary>
        private double dniTotAvg; 
        private double dhiTotAvg;
        private double ghiTotAvg;

        /// <summary>
        /// Same total-and-mean pair as above, built from each returned hour's tsc.
        /// </summary>
        private double cloudTotTot;
        private double cloudTotAvg;

        public ArrayOfWeatherStationShort WeatherStationArray
        {
            get { return weatherStationArray; }
            set { weatherStationArray = value; }
        }
        public ArrayOfWeatherDataHour WeatherDataArray
        {
            get { return weatherDataArray; }
            set { weatherDataArray = value; }
        }

        /// <summary>
        /// Replacing this dictionary directly bypasses ConvertToDayFormat; lookups, IsLeapYear and
        /// the samplers then read whatever keys and lists it holds.
        /// </summary>
        public Dictionary<int, IList<WeatherDataHour>> WeatherDataByDays
        {
            get { return weatherDataByDays; }
            set { weatherDataByDays = value; }
        }

        /// <summary>
        /// Returns the record for a day key and a list index, clamping the day into 1..365 first:
        /// 366 becomes 365, and 0 or -3 become 1. Windows that run past either end of the year
        /// therefore re-read day 1 or day 365 instead of wrapping round.
        /// </summary>
        public WeatherDataHour GetWeatherDataHour(int dayOfYear, int hourOfDay)
        {
            if (dayOfYear > 365) // Skips leap day if it is included in the weather data file
                dayOfYear = 365;
            if (dayOfYear < 1)
                dayOfYear = 1;
            
            // hourOfDay is not clamped; a missing day key throws KeyNotFoundException, and an
            // index outside the day's list throws ArgumentOutOfRangeException, so callers must
            // keep hours within the rows each day holds.
            return weatherDataByDays[dayOfYear][hourOfDay];
        }

        /// <summary>
        /// Static form of the leap test that reads another instance's dictionary; a null cData, an
        /// empty day-365 list or any other exception ends in the empty catch and gives false.
        /// </summary>
        public static bool IsLeapYear(ClimateServerUtil cData)
        {
            bool isLeap = false;

            try
            {
                if (cData.WeatherDataByDays != null)
                {
                    // Trace: with 365 days in the file, key 365 is the final day, added after the
                    // loop in ConvertToDayFormat. With 366 days, the counter reaches 366 on the
                    // final day, so key 365 holds the day before it, and that day's first record
                    // carries dy 30.
                    if (cData.WeatherDataByDays.TryGetValue(365, out var hours)
                        && hours[0].dy == 30) // The day of December 30, 2008 is when the leap day falls on in TMY Weather Files. Thus the leap year detection here.
                    {
                        isLeap = true;
                    }
                }
            }
            catch
            {
            }

            return isLeap;
        }
        /// <summary>
        /// Same test run on this instance's own dictionary; it returns false until
        /// ConvertToDayFormat has run, and also when day 365's list is empty, since that exception
        /// is swallowed.
        /// </summary>
        public bool IsLeapYear()
        {
            bool isLeap = false;

            try
            {
                if (weatherDataByDays != null)
                {
                    if (weatherDataByDays.TryGetValue(365, out var hours)
                        && hours[0].dy == 30) // The day of December 30, 2008 is when the leap day falls on in TMY Weather Files. Thus the leap year detection here.
                    {
                        isLeap = true;
                    }
                }
            }
            catch
            {
            }

            return isLeap;
        }
        /// <summary>
        /// Formats the record's date through GetDateTime with an unpadded 24-hour hour, for example
        /// 2010-06-21 9:00:00.
        /// </summary>
        public string GetDateTimeString(WeatherDataHour weatherHour)
        {
            return GetDateTime(weatherHour).ToString("yyyy-MM-dd H:mm:ss");
        }
        /// <summary>
        /// Builds a DateTime from the record's mo, dy and hd in a fixed year chosen by IsLeapYear,
        /// which is re-evaluated on every call.
        /// </summary>
        public DateTime GetDateTime(WeatherDataHour weatherHour)
        {
            // The year picks the calendar that mo and dy are checked against: with mo 2 and dy 29
            // the constructor throws ArgumentOutOfRangeException unless the 2008 branch is taken,
            // and hd must lie in 0..23 after the hour shift.
            int year = 2010;
            if (IsLeapYear())
            {
                year = 2008;
            }

            return new DateTime(year, weatherHour.mo, weatherHour.dy, weatherHour.hd, 0, 0);
        }
        /// <summary>
        /// Returns whatever station id ThorClient.GetNearestStation writes to its out argument; the
        /// count asked for depends on useTMY.
        /// </summary>
        public string GetClosestWeatherStationId(double latitude, double longitude, bool useTMY = false)
        {
            string stationId = "";

            int count = useTMY ? 20 : 1; // TMY requires multiple nearby stations to locate a valid Typical Meteorological Year file.
            ThorClient.GetNearestStation(latitude, longitude, count, out stationId, useTMY);

            return stationId;
        }
        /// <summary>
        /// Loads hourly data for a station once: a repeat call for the station already held returns
        /// true without fetching again.
        /// </summary>
        public bool LoadWeatherData(string stationId)
        {
            // The cached case returns true here and skips the fetch entirely.
            bool retVal = IsWeatherDataLoaded(stationId);

            if (!retVal)
            {
                try
                {
                    // The fetched array is written straight into weatherDataArray through the out
                    // argument, so ProcessClimateData works on it in place; only the four fields
                    // named in the string are asked for.
                    if (ThorClient.GetSelectedWeatherData(stationId, "dhi,dni,tsc,ghi", out weatherDataArray))
                    {
                        // ProcessClimateData returns false for an empty array, and LoadWeatherData
                        // then returns false.
                        if (ProcessClimateData(stationId))
                            retVal = true;
                    }
                }
                catch (Exception e)
                {
                    // Any exception from the fetch or from the day conversion is written to the
                    // console and turned into a false result instead of reaching the caller.
                    System.Console.WriteLine("Failed to get climate server data: " + e.Message);
                    retVal = false;
                }
            }

            return retVal;
        }
        /// <summary>
        /// True only when an array is held and its StationId, set by ProcessClimateData, compares
        /// equal to the requested id under string.CompareTo.
        /// </summary>
        private bool IsWeatherDataLoaded(string stationId)
        {
            bool retVal = false;

            if (weatherDataArray != null && weatherDataArray.StationId.CompareTo(stationId) == 0)
                retVal = true;

            return retVal;
        }
        /// <summary>
        /// Asks a new WeatherService for up to count stations near the point; when the call throws,
        /// the message goes to the console and an empty array comes back, so an empty result can
        /// mean either no stations or a failed call.
        /// </summary>
        public Station[] GetStations(double latitude, double longitude, int count)
        {
            Station[] stations = Array.Empty<Station>();

            try
            {
                WeatherService weatherService = new WeatherService();
                stations = weatherService.GetStations(latitude, longitude, count);
            }
            catch (Exception e)
            {
                System.Console.WriteLine("Failed to get stations: " + e.Message);
            }

            return stations;
        }

        /// <summary>
        /// Downloads one station-year data file in the given format through a new WeatherService;
        /// on an exception it logs and returns an empty byte array.
        /// </summary>
        public byte[] GetDataFile(int stationId, int year, WeatherDataFileFormat fileFormat)
        {
            byte[] dataFile = Array.Empty<byte>();

            try
            {
                WeatherService weatherService = new WeatherService();
                dataFile = weatherService.GetDataFile(stationId, year, fileFormat);
            }
            catch (Exception e)
            {
                System.Console.WriteLine("Failed to get data file: " + e.Message);
            }

            return dataFile;
        }
        /// <summary>
        /// Looks up the best hour at list index 9 and at index 15 around the date, and returns true
        /// only when both searches found an hour.
        /// </summary>
        public bool GetBestDay(DateTime desiredDate, out WeatherDataHour bestAMTime, out WeatherDataHour bestPMTime)
        {
            bestAMTime = null;
            bestPMTime = null;

            if (weatherDataByDays != null)
            {
                GetBestHour(desiredDate, 9, out bestAMTime);
                GetBestHour(desiredDate, 15, out bestPMTime);
            }

            return bestAMTime != null && bestPMTime != null;
        }
        /// <summary>
        /// Prepares a freshly fetched array; returns false without touching weatherDataByDays when
        /// the array has no records.
        /// </summary>
        private bool ProcessClimateData(string stationId)
        {
            bool retVal = false;

            if (weatherDataArray.Count > 0)
            {
                // Stamping the id here is what lets IsWeatherDataLoaded recognise this station on
                // the next LoadWeatherData call.
                weatherDataArray.StationId = stationId;

                try
                {
                    // The first record's hd becomes the offset subtracted from every hour: records
                    // with hd 1..24 become 0..23, which lines hd up with the list index used by
                    // GetWeatherDataHour. Exceptions from this read are ignored and the conversion
                    // still runs.
                    weatherDataArray.HourOffset = weatherDataArray[0].hd;
                }
                catch { }

                // Must run after HourOffset is set, because the conversion subtracts it from each
                // record in place.
                ConvertToDayFormat();

                retVal = true;
            }

            return retVal;
        }
        /// <summary>
        /// Splits the records into day lists by watching mo and dy change, and rebuilds
        /// weatherDataByDays from scratch. It relies on the records being in chronological order: a
        /// record whose mo and dy are both not greater than the current ones joins the current day.
        /// </summary>
        private void ConvertToDayFormat()
        {
            int lastMonth = 0;
            int day = 0;
            int dayOfYear = 0;

            weatherDataByDays = new Dictionary<int, IList<WeatherDataHour>>();
            IList<WeatherDataHour> dayList = null;

            // Per record: shift the hour, reset the day tracker on a new month, close the previous
            // day and open a new list on a new dy, then append.
            foreach (WeatherDataHour tempHour in weatherDataArray)
            {
                // Mutates the shared record objects, so the shifted hour is also what GetDateTime
                // later reads.
                tempHour.hd -= weatherDataArray.HourOffset;

                // Resetting day to 0 lets dy 1 of the new month count as a new day. For example,
                // Jan 31 followed by Feb 1 takes this branch, and then dy 1 > 0 closes January 31
                // under key 31 and opens key 32.
                if (tempHour.mo > lastMonth)
                {
                    lastMonth = tempHour.mo;
                    day = 0;
                }
                // dayOfYear counts distinct days seen, so with Feb 29 in the data, every later day
                // sits one key higher than in a 365-day file.
                if (tempHour.dy > day)
                {
                	// On the first day there is no previous list yet, so nothing is added.
                	if (dayList != null && dayOfYear > 0)
	                {
                		weatherDataByDays.Add(dayOfYear, dayList);
					}

                    day = tempHour.dy;
                    dayOfYear++;
                    dayList = new List<WeatherDataHour>();
                }

                // Records before the first day opens would find no list and are not added.
                if (dayList != null) 
                {
	            	dayList.Add(tempHour);	
				}
            }

    		// Each day is otherwise added only when the next day starts, so the final list needs
    		// this step, and it runs only when the count ended at exactly 365. With 366 days the
    		// count ends at 366, and key 365 was already filled with the second-to-last day; a
    		// shorter file ends with its last day left unstored.
    		if (dayList != null && dayOfYear == 365) // The last day of the year considers leap years
            {
				weatherDataByDays.Add(dayOfYear, dayList);
            }
        }
        /// <summary>
        /// Single-hour form of GetBestDay: it returns true when GetBestHour picked a record for
        /// that list index.
        /// </summary>
        public bool GetBestDay(DateTime desiredDate, int desiredTime, out WeatherDataHour bestDateHour)
        {
            bestDateHour = null;

            if (weatherDataByDays != null)
            {
                GetBestHour(desiredDate, desiredTime, out bestDateHour);
            }

            return bestDateHour != null;
        }
        /// <summary>
        /// Picks the record with the highest ghi at one hour index near the date, using up to three
        /// passes that share bestValue and bestDateHour, so a later pass replaces the pick only
        /// with a strictly higher ghi (the third pass resets bestValue first).
        /// </summary>
        public bool GetBestHour(DateTime desiredDate, int hour, out WeatherDataHour bestDateHour)
        {
            bestDateHour = null;

            double bestValue = 0; // does not account for indoor sun conditions
            if (weatherDataByDays != null)
            {
                // Uses desiredDate's own calendar, so the same month and day give a key one higher
                // in a leap year from March on; days outside 1..365 are clamped by
                // GetWeatherDataHour.
                int dayOfYear = desiredDate.DayOfYear;
                int dayOffset = 4;
                int count = 0;
                // First pass covers eight days, from dayOfYear-4 to dayOfYear+3, because the upper
                // bound is exclusive. For 2010-06-21 (day 172) that is 168..175. count tallies
                // every hour whose tsc is near zero, whether or not it became the pick. Near
                // January 1 the clamped days repeat day 1, and each repeat adds to count again.
                for (int day = (dayOfYear - dayOffset); day < (dayOfYear + dayOffset); day++) // reduced timeframe of day search to "day of the year + and - 'dayOffset'"
                {
                    if (CheckHour(day, hour, ref bestValue, ref bestDateHour))
                        count++;
                }

                // Widening pass: z from 4 to 13 checks dayOfYear-z, and checks dayOfYear+z only
                // while nothing has been picked, so the earlier side is preferred.
                if (bestDateHour == null || count < 2) // more than one weather day is used to determine the best day, default is to 4 days before and after other measured from the center "search day"
                {
                    for (int z = dayOffset; z < 14; z++)
                    {
                        int day = dayOfYear - z;
                        CheckHour(day, hour, ref bestValue, ref bestDateHour);
                        if (bestDateHour == null)
                        {
                            day = dayOfYear + z;
                            CheckHour(day, hour, ref bestValue, ref bestDateHour);
                        }
                        // count is not raised in this loop, so the break depends on the first pass
                        // having already found more than two near-zero tsc hours.
                        if (bestDateHour != null && count > 2) 
                            break;
                    }
                }
                // The condition is tested again with the same count, so whenever the first pass
                // found fewer than two near-zero tsc hours, this last pass runs too, whatever the
                // widening pass found.
                if (bestDateHour == null || count < 2)
                {
                    // Last pass drops the tsc constraint and, after the reset, picks the highest
                    // ghi over 28 days, dayOfYear-14 up to dayOfYear+13. The earlier pick is kept
                    // only if no hour in that range has ghi above zero.
                    bestValue = 0;
                    dayOffset = 14;
                    for (int day = (dayOfYear - dayOffset); day < (dayOfYear + dayOffset); day++)
                    {
                        CheckHourIgnoreCloudCover(day, hour, ref bestValue, ref bestDateHour);
                    }
                }
            }

            return bestDateHour != null;
        }
        /// <summary>
        /// Returns true for any hour that passes the tsc test, even when it does not beat the
        /// current best; that true is what GetBestHour counts. Because the comparison is strict,
        /// ties keep the earliest day checked.
        /// </summary>
        private bool CheckHour(int day, int hour, ref double ghi, ref WeatherDataHour bestHour)
        {
            bool retVal = false;

            WeatherDataHour tempHour = GetWeatherDataHour(day, hour);
            if (Math.Abs(tempHour.tsc) < .01) // Constraint -> to consider this hour, cloud cover (tsc) must be zero
            {
                if (tempHour.ghi > ghi)
                {
                    bestHour = tempHour;
                    ghi = bestHour.ghi;
                }

                retVal = true;
            }

            return retVal;
        }
        /// <summary>
        /// Same strict higher-ghi comparison as CheckHour, applied to every hour regardless of tsc,
        /// with no result to count.
        /// </summary>
        private void CheckHourIgnoreCloudCover(int day, int hour, ref double ghi, ref WeatherDataHour bestHour)
        {
            WeatherDataHour tempHour = GetWeatherDataHour(day, hour);
            if (tempHour.ghi > ghi)
            {
                bestHour = tempHour;
                ghi = bestHour.ghi;
            }
        }
        /// <summary>
        /// Resets the shared totals and hands the hour range and options to the sampler named by
        /// sampleType; the chosen sampler zeroes and refills the totals itself and decides which
        /// hours the returned list holds.
        /// </summary>
        public IList<WeatherDataHour> GetSampledDayHours(
                                int stday = 8, //start day grid calc
                                int enday = 18, //end day grid calc

                                int sthour = 8, //start hour grid calc
                                int enhour = 18, //end hour grid calc

                                SampleType sampleType = SampleType.All,

                                WxData sampleValu = WxData.ghi,//for Average, Extreme, Maximum, Minimum, and Median
                                int numDays = 12, //for Average, Extreme, Random, and Median
                                int median = 50, //for Median
                                bool onlyDay = false,
                                int minGLux = 300
                                )
        {
            //Grid Calc - dense weather day sampling (Average random sample)

            IList<WeatherDataHour> weatherHoursAll = new List<WeatherDataHour>();

            // Passed as false to the median and average samplers, so they keep every hour in the
            // range instead of alternating.
            bool skiphours = false;

            //initialize average tot averages
            dniTotTot = 0;
            dhiTotTot = 0;
            ghiTotTot = 0;

            dniTotAvg = 0;
            dhiTotAvg = 0;
            ghiTotAvg = 0;

            cloudTotTot = 0;
            cloudTotAvg = 0;

            switch (sampleType)
            {
                case (SampleType.Median):
                weatherHoursAll = GetSpatialDaylightAutonomyMedianWxDaysHours(
                    numDays: numDays, 
                    sthour: sthour, 
                    enhour: enhour, 
                    wxData: sampleValu,
                    median: median,
                    onlyDay: onlyDay, 
                    minGLux: minGLux,
                    skiphours: skiphours

            );
                break;
            case (SampleType.Average):
                weatherHoursAll = GetSpatialDaylightAutonomyAvgWxDaysHours(
                    numDays: numDays,
                    sthour: sthour,
                    enhour: enhour,
                    wxData: sampleValu,
                    onlyDay: onlyDay,
                    minGLux: minGLux,
                    skiphours: skiphours
                );
                break;
            case (SampleType.Extreme):
                // No upper argument is passed, so the default true applies and each group
                // contributes its highest-average day.
                weatherHoursAll = GetSpatialDaylightAutonomyExtremeWxDaysHours(
                    numDays: numDays,
                    sthour: sthour,
                    enhour: enhour,
                    wxData: sampleValu,
                    onlyDay: onlyDay,
                    minGLux: minGLux
                );
                break;
            case (SampleType.Maximum): break;
            case (SampleType.Minimum): break;
            // Returns every day's hours, 365 × 10 = 3650 records with the default 8 to 18 range
            // and onlyDay off.
            case (SampleType.All):
                weatherHoursAll = GetSpatialDaylightAutonomyAllDaysHours(
                    sthour: sthour,
                    enhour: enhour,
                    onlyDay: onlyDay,
                    minGLux: minGLux
                );
                break;
            }

            return weatherHoursAll;
        }
        /// <summary>
        /// Samples four fixed days, one per season, taking hours sthour up to enhour-1 from each.
        /// With skiphours set, every other hour is dropped except the first and last of the range.
        /// </summary>
        public IList<WeatherDataHour> GetSpatialDaylightAutonomyMinSampleDayHours(
                                int sthour = 8, //start hour grid calc
                                int enhour = 18, //end hour grid calc
                                bool onlyDay = false,
                                int minGLux = 300,
                                bool skiphours = false
                                )
        {
            //temporary time samples for 4 seasons
            //MinSample Assumes minimum hour sampling

            IList<WeatherDataHour> weatherHoursAll = new List<WeatherDataHour>();

            int numDayHoursAll = 0; //used for averaging calcs
            int nonDayDayHoursAll = 0; //report metric to the user
            bool skiphoursex = false;

            //initialize average tot averages
            dniTotTot = 0;
            dhiTotTot = 0;
            ghiTotTot = 0;

            dniTotAvg = 0;
            dhiTotAvg = 0;
            ghiTotAvg = 0;

            cloudTotTot = 0;
            cloudTotAvg = 0;

            // For the default 300 the threshold is 300 × .0079 = 2.37, compared against each
            // hour's ghi when onlyDay is set.
            double minIntensity = minGLux * .0079; //1 lux = .0079 W m^2
            // These are dictionary keys, that is, counts of days in file order, so in a file
            // containing Feb 29 each one lands a calendar day earlier.
            int[] tempdayList = new int[] 
            { 
                
                81 , //Spring
                173 , //Summer
                265, //Fall
                356 //Winter
            };

            // The skip flag carries over from one day to the next, but the sthour exemption means
            // each day's first hour is kept regardless.
            foreach (int day in tempdayList)
            {
                for (int hour = sthour; hour < enhour; hour++)
                {
                    // Trace with skiphours true, onlyDay off, hours 8..17: 8 kept, 9 skipped, 10
                    // kept, 11 skipped, 12, 14 and 16 kept, and 17 kept as the last hour, giving 6
                    // hours per day and 24 in total; with skiphours false all 40 are kept.
                    if (skiphoursex && hour != (enhour-1) && hour != sthour && skiphours)  
                        skiphoursex = false;
                    else
                    {
                        WeatherDataHour tempHour = GetWeatherDataHour(day, hour);
                        // With onlyDay set, an hour at or below the threshold is left out and
                        // clears the flag, so the next hour is not skipped.
                        if (onlyDay)
                        {
                            if (tempHour.ghi > minIntensity)
                            {
                                weatherHoursAll.Add(tempHour);

                                //initialize average tot values
                                dniTotTot += tempHour.dni;
                                dhiTotTot += tempHour.dhi;
                                ghiTotTot += tempHour.ghi;
                                cloudTotTot += tempHour.tsc;

                                numDayHoursAll++;
                                skiphoursex = true; //Skip every other hour when 'onlyDay' parameter is active
                            }
                            else
                            {
                                nonDayDayHoursAll++;
                                skiphoursex = false;
                            }
                        }
                        else
                        {
                            weatherHoursAll.Add(tempHour);

                            //initialize average tot values
                            dniTotTot += tempHour.dni;
                            dhiTotTot += tempHour.dhi;
                            ghiTotTot += tempHour.ghi;
                            cloudTotTot += tempHour.tsc;

                            skiphoursex = true; //Skip every other hour when 'onlyDay' parameter is active
                        }
                    }
                }
            }

            //divide tot average by weatherHourAll.Count
            dniTotAvg += dniTotTot / weatherHoursAll.Count();
            // The sums are doubles, so when no hour was kept, these 0/0 divisions give NaN rather
            // than throwing.
            dhiTotAvg += dhiTotTot / weatherHoursAll.Count();
            ghiTotAvg += ghiTotTot / weatherHoursAll.Count();

            cloudTotAvg += cloudTotTot / weatherHoursAll.Count();

            return weatherHoursAll;
        }
        /// <summary>
        /// Takes every 19th day, with no ranking and no hour skipping, and fills the shared totals
        /// from the hours it keeps.
        /// </summary>
        public IList<WeatherDataHour> GetSpatialDaylightAutonomyRegularDayHours(
                                int sthour = 8, //start hour grid calc
                                int enhour = 18, //end hour grid calc
                                bool onlyDay = false,
                                int minGLux = 300
                                )
        {
            //Sparse weather day sampling 

            IList<WeatherDataHour> weatherHoursAll = new List<WeatherDataHour>();

            int numDayHoursAll = 0; //used for averaging calcs
            int nonDayDayHoursAll = 0; //report metric to the user

            //initialize average tot averages
            dniTotTot = 0;
            dhiTotTot = 0;
            ghiTotTot = 0;

            dniTotAvg = 0;
            dhiTotAvg = 0;
            ghiTotAvg = 0;

            cloudTotTot = 0;
            cloudTotAvg = 0;

            double minIntensity = minGLux * .0079; //1 lux = .0079 W m^2

            // Days 1, 20, 39, ... up to 362, which is 20 days; with the default range and onlyDay
            // off that is 200 records.
            for (int day = 1; day <= 365; day = day + 19)
            {
                for (int hour = sthour; hour < enhour; hour++)
                {
                    WeatherDataHour tempHour = GetWeatherDataHour(day, hour);
                    if (onlyDay)
                    {
                        if (tempHour.ghi > minIntensity)
                        {
                            weatherHoursAll.Add(tempHour);

                            //initialize average tot values
                            dniTotTot += tempHour.dni;
                            dhiTotTot += tempHour.dhi;
                            ghiTotTot += tempHour.ghi;
                            cloudTotTot += tempHour.tsc;

                            numDayHoursAll++;
                        }
                        else
                        {
                            nonDayDayHoursAll++;
                        }
                    }
                    else
                    {
                        weatherHoursAll.Add(tempHour);

                        //initialize average tot values
                        dniTotTot += tempHour.dni;
                        dhiTotTot += tempHour.dhi;
                        ghiTotTot += tempHour.ghi;
                        cloudTotTot += tempHour.tsc;

                    }
                }

            }

            //divide tot average by weatherHourAll.Count
            dniTotAvg += dniTotTot / weatherHoursAll.Count();
            dhiTotAvg += dhiTotTot / weatherHoursAll.Count();
            ghiTotAvg += ghiTotTot / weatherHoursAll.Count();

            cloudTotAvg += cloudTotTot / weatherHoursAll.Count();

            return weatherHoursAll;
        }
        /// <summary>
        /// Same collection and threshold logic as the sparse sampler, but over every day key from 1
        /// to 365.
        /// </summary>
        public IList<WeatherDataHour> GetSpatialDaylightAutonomyAllDaysHours(
                                int sthour = 8, //start hour grid calc
                                int enhour = 18, //end hour grid calc
                                bool onlyDay = false,
                                int minGLux = 300
                                )
        {
            //(All) spatial daylight sampling 

            IList<WeatherDataHour> weatherHoursAll = new List<WeatherDataHour>();

            int numDayHoursAll = 0; //used for averaging calcs
            int nonDayDayHoursAll = 0; //report metric to the user

            //initialize average tot averages
            dniTotTot = 0;
            dhiTotTot = 0;
            ghiTotTot = 0;

            dniTotAvg = 0;
            dhiTotAvg = 0;
            ghiTotAvg = 0;

            cloudTotTot = 0;
            cloudTotAvg = 0;

            double minIntensity = minGLux * .0079; //1 lux = .0079 W m^2

            // Each key from 1 to 365 must exist in weatherDataByDays, or the lookup throws.
            for (int day = 1; day <= 365; day++)
            {
                for (int hour = sthour; hour < enhour; hour++)
                {
                    WeatherDataHour tempHour = GetWeatherDataHour(day, hour);
                    if (onlyDay)
                    {
                        if (tempHour.ghi > minIntensity)
                        {
                            weatherHoursAll.Add(tempHour);

                            //initialize average tot values
                            dniTotTot += tempHour.dni;
                            dhiTotTot += tempHour.dhi;
                            ghiTotTot += tempHour.ghi;
                            cloudTotTot += tempHour.tsc;

                            numDayHoursAll++;
                        }
                        else
                        {
                            nonDayDayHoursAll++;
                        }
                    }
                    else
                    {
                        weatherHoursAll.Add(tempHour);

                        //initialize average tot values
                        dniTotTot += tempHour.dni;
                        dhiTotTot += tempHour.dhi;
                        ghiTotTot += tempHour.ghi;
                        cloudTotTot += tempHour.tsc;

                    }
                }

            }

            //divide tot average by weatherHourAll.Count
            dniTotAvg += dniTotTot / weatherHoursAll.Count();
            dhiTotAvg += dhiTotTot / weatherHoursAll.Count();
            ghiTotAvg += ghiTotTot / weatherHoursAll.Count();
            
            cloudTotAvg += cloudTotTot / weatherHoursAll.Count();

            return weatherHoursAll;
        }
        /// <summary>
        /// Splits the year into numquadrants blocks, ranks each block's days by their mean of the
        /// chosen field over the hour range, and takes several spread-out days from each block's
        /// sorted order. numquadrants must be positive and numDays at least numquadrants, or the
        /// integer divisions throw DivideByZeroException.
        /// </summary>
        public IList<WeatherDataHour> GetSpatialDaylightAutonomyQuadMedWxDaysHours(
                                int numDays, //number of weatherdays for calc
                                int numquadrants,//number of quadrants 
                                int sthour = 8, //start hour grid calc
                                int enhour = 18, //end hour grid calc
                                WxData wxData = WxData.ghi,
                                bool onlyDay = false,
                                int minGLux = 300
                                )
        {
            IList<WeatherDataHour> weatherHoursAll = new List<WeatherDataHour>();

            int numDayHoursAll = 0; //used for averaging calcs
            int nonDayDayHoursAll = 0; //used metric to the user

            double minIntensity = minGLux * .0079; //1 lux = .0079 W m^2

            int quadrantSpace = numquadrants;

            // Integer division: numDays 12 over 4 blocks gives 3 days per block.
            int daysPerQuadrant = numDays / quadrantSpace;

            // With 4 blocks each spans 365 / 4 = 91 days, so the blocks start at days 1, 92, 183
            // and 274 and cover days 1..364.
            int spaceQuadrant = 365 / quadrantSpace;

            int usedDay;

            List<double> wxHours = new List<double>();
            List<double> sortedWxHours = new List<double>();

            double dayValu = 0.0;

            int bestDay = -1;

            //initialize average tot averages
            dniTotTot = 0;
            dhiTotTot = 0;
            ghiTotTot = 0;

            dniTotAvg = 0;
            dhiTotAvg = 0;
            ghiTotAvg = 0;

            cloudTotTot = 0;
            cloudTotAvg = 0;

            List<int> dayIndexList = new List<int>();

            for (int day = 1; day < quadrantSpace * spaceQuadrant; day += spaceQuadrant)
            {

                bestDay = -1;
                wxHours.Clear();
                sortedWxHours.Clear();

                // One entry per day of the block: the sum of the chosen field over the hour range
                // divided by the number of hours.
                for (int i = 0; i < spaceQuadrant; i++)
                {

                    usedDay = day + i;
                    dayValu = 0.0; //redundant

                    for (int hour = sthour; hour < enhour; hour++)
                    {
                        WeatherDataHour tempHour = GetWeatherDataHour(usedDay, hour);

                        switch (wxData)
                        {
                            case (WxData.ghi):
                                dayValu += tempHour.ghi;
                                break;
                            case (WxData.dni):
                                dayValu += tempHour.dni;
                                break;
                            case (WxData.dhi):
                                dayValu += tempHour.dhi;
                                break;
                            case (WxData.tsc):
                                dayValu += tempHour.tsc;
                                break;
                        }
                    }

                    wxHours.Add(dayValu / (enhour - sthour));
                }

                if (wxHours != null && wxHours.Count() == spaceQuadrant)
                {
                    sortedWxHours = new List<double>(wxHours);
                    sortedWxHours.Sort();

                    // Splits the sorted values into bins: 91 values over 3 days per block gives
                    // bins of 30.
                    int daysPerMedianBin = sortedWxHours.Count() / daysPerQuadrant;

                    // Starts at the middle of the first bin and steps one bin at a time; for 91
                    // values and bins of 30 the indices are 15, 45 and 75, and the loop stops
                    // before index 90.
                    int medianBinIndex = daysPerMedianBin / 2;

                    while (medianBinIndex < (sortedWxHours.Count() - 1) )
                    {
                        // IndexOf finds the first day in the unsorted list with that value, so
                        // equal values map to the earliest day in the block, and the same day can
                        // be chosen twice.
                        bestDay = day + wxHours.IndexOf(sortedWxHours[medianBinIndex]);

                        dayIndexList.Add(bestDay);

                        for (int hour = sthour; hour < enhour; hour++)
                        {
                            WeatherDataHour tempHour = GetWeatherDataHour(bestDay, hour);
                            if (onlyDay)
                            {
                                if (tempHour.ghi > minIntensity)
                                {
                                    weatherHoursAll.Add(tempHour);

                                    //initialize average tot values
                                    dniTotTot += tempHour.dni;
                                    dhiTotTot += tempHour.dhi;
                                    ghiTotTot += tempHour.ghi;
                                    cloudTotTot += tempHour.tsc;

                                    numDayHoursAll++;
                                }
                                else
                                {
                                    nonDayDayHoursAll++;
                                }
                            }
                            else
                            {
                                weatherHoursAll.Add(tempHour);

                                //initialize average tot values
                                dniTotTot += tempHour.dni;
                                dhiTotTot += tempHour.dhi;
                                ghiTotTot += tempHour.ghi;
                                cloudTotTot += tempHour.tsc;
                            }
                        }

                        medianBinIndex += daysPerMedianBin;
                    }

                }
                else
                {
                    throw new Exception("Median Wx day list was not created correctly");
                }

                
            }

            //divide tot average by weatherHourAll.Count
            dniTotAvg += dniTotTot / weatherHoursAll.Count();
            dhiTotAvg += dhiTotTot / weatherHoursAll.Count();
            ghiTotAvg += ghiTotTot / weatherHoursAll.Count();
            cloudTotAvg += cloudTotTot / weatherHoursAll.Count();

            return weatherHoursAll;
        }
        /// <summary>
        /// Splits the year into numDays groups and takes from each the day whose mean of the chosen
        /// field over the hour range lies closest to the group's overall mean, then collects that
        /// day's hours, optionally alternating with skiphours.
        /// </summary>
        public IList<WeatherDataHour> GetSpatialDaylightAutonomyAvgWxDaysHours(
                                int numDays,
                                int sthour = 8, //start hour grid calc
                                int enhour = 18, //end hour grid calc
                                WxData wxData = WxData.ghi,
                                bool onlyDay = false,
                                int minGLux = 300,
                                bool skiphours = false
                                )
        {
            IList<WeatherDataHour> weatherHoursAll = new List<WeatherDataHour>();

            int numDayHoursAll = 0; //used for averaging calcs
            int nonDayDayHoursAll = 0; //used metric to the user
            bool skiphoursex = false;

            double minIntensity = minGLux * .0079; //1 lux = .0079 W m^2

            // Floor followed by +0.5 and the int cast comes out to plain floor: numDays 12 gives
            // 30.41, then 30.
            int daysPerGroup = (int) (Math.Floor(365.0 / numDays) + 0.5);

            int spaceGroup = daysPerGroup;

            int usedDay;

            int bestDay = -1;

            double avgValu = -1;

            List<double> wxAverage = new List<double>();

            double dayValu = 0.0;

            //initialize average tot averages
            dniTotTot = 0;
            dhiTotTot = 0;
            ghiTotTot = 0;

            dniTotAvg = 0;
            dhiTotAvg = 0;
            ghiTotAvg = 0;

            cloudTotTot = 0;
            cloudTotAvg = 0;

            // With numDays 12 and groups of 30 the starts are 1, 31, ..., 331, and the loop ends
            // before day 360.
            for (int day = 1; day < (numDays * daysPerGroup); day += daysPerGroup)
            {
                bestDay = -1;
                avgValu = -1;
                wxAverage.Clear();

                // The last group absorbs the remainder so the groups reach day 365: 365 - 11 × 30
                // = 35 days, covering days 331..365.
                if (day == ((numDays - 1) * daysPerGroup) + 1)
                {
                    spaceGroup = 365 - ((numDays - 1) * daysPerGroup);
                }
                else
                {
                    spaceGroup = daysPerGroup;
                }

                for (int i = 0; i < spaceGroup; i++)
                {
                    usedDay = day + i;
                    dayValu = 0.0; //redundant
                    
                    for (int hour = sthour; hour < enhour; hour++)
                    {
                        WeatherDataHour tempHour = GetWeatherDataHour(usedDay, hour);

                        switch (wxData)
                        {
                            case (WxData.ghi):
                                dayValu += tempHour.ghi;
                                break;
                            case (WxData.dni):
                                dayValu += tempHour.dni;
                                break;
                            case (WxData.dhi):
                                dayValu += tempHour.dhi;
                                break;
                            case (WxData.tsc):
                                dayValu += tempHour.tsc;
                                break;
                        }
                         
                    }

                    // Per-day mean of the chosen field over the hour range; 10 hours with the
                    // defaults.
                    wxAverage.Add(dayValu/(enhour - sthour));
                }

                if (wxAverage != null && wxAverage.Count() == spaceGroup)
                {
                    double closestValu;

                    // OrderBy is stable, so when two days are equally close to the group mean the
                    // earlier day wins.
                    closestValu = wxAverage.OrderBy(v => Math.Abs(v - wxAverage.Average())).First();
                    // IndexOf maps the chosen value back to its first position in the unsorted
                    // list, so the day offset within the group is correct even when values repeat.
                    bestDay = day + wxAverage.IndexOf(closestValu);

                }
                else
                {
                    throw new Exception("Weather day average list was not created correctly");
                }

                if (bestDay != -1)
                {
                    
                    for (int hour = sthour; hour < enhour; hour++)
                    {
                        // Same alternating rule as the four-season sampler: after a kept hour, the
                        // next one is dropped unless it is the first or the last hour of the
                        // range, and the flag carries into the next group.
                        if (skiphoursex && hour != (enhour - 1) && hour != sthour && skiphours)
                            skiphoursex = false;
                        else
                        {
                            WeatherDataHour tempHour = GetWeatherDataHour(bestDay, hour);
                            if (onlyDay)
                            {
                                if (tempHour.ghi > minIntensity)
                                {
                                    weatherHoursAll.Add(tempHour);

                                    //initialize average tot values
                                    dniTotTot += tempHour.dni;
                                    dhiTotTot += tempHour.dhi;
                                    ghiTotTot += tempHour.ghi;
                                    cloudTotTot += tempHour.tsc;

                                    numDayHoursAll++;

                                    skiphoursex = true;
                                }
                                else
                                {
                                    nonDayDayHoursAll++;
                                    skiphoursex = false;
                                }
                            }
                            else
                            {
                                weatherHoursAll.Add(tempHour);

                                //initialize average tot values
                                dniTotTot += tempHour.dni;
                                dhiTotTot += tempHour.dhi;
                                ghiTotTot += tempHour.ghi;
                                cloudTotTot += tempHour.tsc;

                                skiphoursex = true;
                            }

                        }
                    }
                }
                else
                {
                    throw new Exception("Average weather day was not found");
                }

            }

            //divide tot average by weatherHourAll.Count
            dniTotAvg += dniTotTot / weatherHoursAll.Count();
            dhiTotAvg += dhiTotTot / weatherHoursAll.Count();
            ghiTotAvg += ghiTotTot / weatherHoursAll.Count();
            cloudTotAvg += cloudTotTot / weatherHoursAll.Count();

            return weatherHoursAll;
        }
        /// <summary>
        /// Groups days as the average sampler does, then takes from each group the day at the
        /// median percentile of its per-day means. When a group is longer than numExtremeDays, only
        /// a centred 45-day slice of it is ranked.
        /// </summary>
        public IList<WeatherDataHour> GetSpatialDaylightAutonomyMedianWxDaysHours(
                                int numDays,
                                int sthour = 8, //start hour grid calc
                                int enhour = 18, //end hour grid calc
                                WxData wxData = WxData.ghi,
                                int median = 50,
                                bool onlyDay = false,
                                int minGLux = 300,
                                bool skiphours = false
                                )
        {
            IList<WeatherDataHour> weatherHoursAll = new List<WeatherDataHour>();

            int numDayHoursAll = 0; //used for averaging calcs
            int nonDayDayHoursAll = 0; //used metric to the user
            bool skiphoursex = false;

            int numExtremeDays = 45; //number of extreme days to consider for selecting median days.
            //Extreme days are those which are most likely to consider all situations in regards to shading/glare

            double minIntensity = minGLux * .0079; //1 lux = .0079 W m^2

            int daysPerGroup = (int)(Math.Floor(365.0 / numDays) + 0.5);

            int spaceGroup = daysPerGroup;

            int usedDay;

            int bestDay = -1;

            double medianValu = -1;

            List<double> wxAverage = new List<double>();

            List<double> wxExtreme = new List<double>();

            double dayValu = 0.0;

            //initialize average tot averages
            dniTotTot = 0;
            dhiTotTot = 0;
            ghiTotTot = 0;
            cloudTotTot = 0;

            dniTotAvg = 0;
            dhiTotAvg = 0;
            ghiTotAvg = 0;
            cloudTotAvg = 0;

            List<int> dayIndexList = new List<int>();

            for (int day = 1; day < (numDays * daysPerGroup); day += daysPerGroup)
            {
                bestDay = -1;
                medianValu = -1;
                wxAverage.Clear();
                wxExtreme.Clear();

                if (day == ((numDays - 1) * daysPerGroup) + 1)
                {
                    spaceGroup = 365 - ((numDays - 1) * daysPerGroup);
                }
                else
                {
                    spaceGroup = daysPerGroup;
                }

                for (int i = 0; i < spaceGroup; i++)
                {
                    usedDay = day + i;
                    dayValu = 0.0; //redundant

                    for (int hour = sthour; hour < enhour; hour++)
                    {
                        WeatherDataHour tempHour = GetWeatherDataHour(usedDay, hour);

                        switch (wxData)
                        {
                            case (WxData.ghi):
                                dayValu += tempHour.ghi;
                                break;
                            case (WxData.dni):
                                dayValu += tempHour.dni;
                                break;
                            case (WxData.dhi):
                                dayValu += tempHour.dhi;
                                break;
                            case (WxData.tsc):
                                dayValu += tempHour.tsc;
                                break;
                        }

                    }

                    wxAverage.Add(dayValu/(enhour - sthour));
                }

                if (wxAverage != null && wxAverage.Count() == spaceGroup)
                {
                    int mid;

                    // Only groups longer than 45 days are trimmed: for 91 days, mid is (91 - 45) /
                    // 2 = 23, so positions 23..67 are ranked; groups of 30 or 35 are used whole.
                    if (wxAverage.Count() > numExtremeDays)
                    {
                        mid = (wxAverage.Count() - numExtremeDays) / 2;
                        wxExtreme = new List<double>(wxAverage.GetRange(mid, numExtremeDays));
                    }
                    else
                    {
                        wxExtreme = new List<double>(wxAverage);
                    }

                    wxExtreme.Sort();

                    // The index is count × median / 100, rounded and capped at count - 1. For 30
                    // days at 50 that is index 15; for 35 days it is 17.5, which Math.Round's
                    // default to-even rounding turns into 18; median 100 is capped to the largest
                    // value.
                    medianValu = wxExtreme[Math.Min((int)Math.Round(wxExtreme.Count() * (median / 100.0)), wxExtreme.Count() - 1)];

                    // The value is searched for in the full group list, so the day offset stays
                    // correct for a trimmed slice; equal values map to the earliest day.
                    bestDay = day + wxAverage.IndexOf(medianValu);
                }
                else
                {
                    throw new Exception("Median wxData day list was not created correctly");
                }

                if (bestDay != -1)
                {

                    dayIndexList.Add(bestDay);

                    for (int hour = sthour; hour < enhour; hour++)
                    {
                        WeatherDataHour tempHour = GetWeatherDataHour(bestDay, hour);
                        // Unlike the other alternating samplers there is no first- or last-hour
                        // exemption: with skiphours on and onlyDay off, hours 8..17 give 8, 10,
                        // 12, 14 and 16, and the flag carries into the next group.
                        if (skiphoursex && skiphours)
                            skiphoursex = false;
                        else
                        {
                            if (onlyDay)
                            {
                                if (tempHour.ghi > minIntensity)
                                {
                                    weatherHoursAll.Add(tempHour);

                                    //initialize average tot values
                                    dniTotTot += tempHour.dni;
                                    dhiTotTot += tempHour.dhi;
                                    ghiTotTot += tempHour.ghi;
                                    cloudTotTot += tempHour.tsc;

                                    numDayHoursAll++;
                                    skiphoursex = true;

                                }
                                else
                                {
                                    nonDayDayHoursAll++;
                                    skiphoursex = false;
                                }
                            }
                            else
                            {
                                weatherHoursAll.Add(tempHour);

                                //initialize average tot values
                                dniTotTot += tempHour.dni;
                                dhiTotTot += tempHour.dhi;
                                ghiTotTot += tempHour.ghi;
                                cloudTotTot += tempHour.tsc;

                                skiphoursex = true; //Skip every other hour
                            }
                        }
                    }
                }
                else
                {
                    throw new Exception("Median wxData day was not found");
                }

            }

            //divide tot average by weatherHourAll.Count
            dniTotAvg += dniTotTot / weatherHoursAll.Count();
            dhiTotAvg += dhiTotTot / weatherHoursAll.Count();
            ghiTotAvg += ghiTotTot / weatherHoursAll.Count();
            cloudTotAvg += cloudTotTot / weatherHoursAll.Count();

            return weatherHoursAll;
        }
        /// <summary>
        /// Draws numDays random days and collects their hours with the same threshold logic;
        /// results differ from call to call, and numDays 0 returns an empty list.
        /// </summary>
        public IList<WeatherDataHour> GetSpatialDaylightAutonomyRandomDayHours(
                                int numDays,
                                int sthour = 8, //start hour grid calc
                                int enhour = 18, //end hour grid calc
                                bool onlyDay = false,
                                int minGLux = 300
                                )
        {
            IList<WeatherDataHour> weatherHoursAll = new List<WeatherDataHour>();

            int numDayHoursAll = 0; //used for averaging calcs
            int nonDayDayHoursAll = 0; //used metric to the user

            //initialize average tot averages
            dniTotTot = 0;
            dhiTotTot = 0;
            ghiTotTot = 0;

            dniTotAvg = 0;
            dhiTotAvg = 0;
            ghiTotAvg = 0;

            cloudTotTot = 0;
            cloudTotAvg = 0;

            double minIntensity = minGLux * .0079; //1 lux = .0079 W m^2

            // generate a list of random days
            int minDay = 1;
            int maxDay = 365; 

            var randNum = new Random();
            // Random.Next excludes its upper bound, so days fall in 1..364; days can repeat, and
            // sorting only puts them in calendar order.
            var randomDayList = System.Linq.Enumerable
                                .Repeat(0, numDays)
                                .Select(i => randNum.Next(minDay, maxDay))
                                .OrderBy(num => num).ToArray();

            foreach (int day in randomDayList)
            {
                for (int hour = sthour; hour < enhour; hour++)
                {
                    WeatherDataHour tempHour = GetWeatherDataHour(day, hour);
                    if (onlyDay)
                    {
                        if (tempHour.ghi > minIntensity)
                        {
                            weatherHoursAll.Add(tempHour);

                            //initialize average tot values
                            dniTotTot += tempHour.dni;
                            dhiTotTot += tempHour.dhi;
                            ghiTotTot += tempHour.ghi;
                            cloudTotTot += tempHour.tsc;

                            numDayHoursAll++;
                        }
                        else
                        {
                            nonDayDayHoursAll++;
                        }
                    }
                    else
                    {
                        weatherHoursAll.Add(tempHour);

                        //initialize average tot values
                        dniTotTot += tempHour.dni;
                        dhiTotTot += tempHour.dhi;
                        ghiTotTot += tempHour.ghi;
                        cloudTotTot += tempHour.tsc;
                    }
                }
            }

            //divide tot average by weatherHourAll.Count
            dniTotAvg += dniTotTot / weatherHoursAll.Count();
            dhiTotAvg += dhiTotTot / weatherHoursAll.Count();
            ghiTotAvg += ghiTotTot / weatherHoursAll.Count();
            cloudTotAvg += cloudTotTot / weatherHoursAll.Count();

            return weatherHoursAll;
        }
        /// <summary>
        /// Splits the year into numDays groups like the average sampler and takes from each the day
        /// whose mean of the chosen field over the hour range is highest (upper true) or lowest
        /// (upper false).
        /// </summary>
        public IList<WeatherDataHour> GetSpatialDaylightAutonomyExtremeWxDaysHours(
                                int numDays,
                                int sthour = 8, //start hour grid calc
                                int enhour = 18, //end hour grid calc
                                WxData wxData = WxData.ghi,
                                bool upper = true,
                                bool onlyDay = false,
                                int minGLux = 300
                                )
        {
            IList<WeatherDataHour> weatherHoursAll = new List<WeatherDataHour>();

            int numDayHoursAll = 0; //used for averaging calcs
            int nonDayDayHoursAll = 0; //used metric to the user

            double minIntensity = minGLux * .0079; //1 lux = .0079 W m^2

            int daysPerGroup = (int)(Math.Floor(365.0 / numDays) + 0.5);

            int spaceGroup = daysPerGroup;

            int usedDay;

            int bestDay = -1;

            double valu = 0.0;

            double maxExtremeValu = 0.0;

            //initialize average tot averages
            dniTotTot = 0;
            dhiTotTot = 0;
            ghiTotTot = 0;

            dniTotAvg = 0;
            dhiTotAvg = 0;
            ghiTotAvg = 0;

            cloudTotTot = 0;
            cloudTotAvg = 0;

            List<int> dayIndexList = new List<int>();

            for (int day = 1; day < (numDays * daysPerGroup); day += daysPerGroup)
            {

                bestDay = -1;
                // The starting bound is 0 for upper, so a group in which every day's mean is zero
                // or less keeps bestDay at -1 and ends in the exception below; for lower, any
                // finite mean beats double.MaxValue.
                maxExtremeValu = upper ? 0.0 : double.MaxValue;

                if (day == ((numDays - 1) * daysPerGroup) + 1)
                {
                    spaceGroup = 365 - ((numDays - 1) * daysPerGroup);
                }
                else
                {
                    spaceGroup = daysPerGroup;
                }

                for (int i = 0; i < spaceGroup; i++)
                {
                    usedDay = day + i;

                    // In the lower case every day starts from the same constant before its hours
                    // are added, so after the division each mean carries the same offset (999.99
                    // for 10 hours), and the ordering of days is unchanged.
                    if (upper)
                    {
                        valu = 0.0;
                    }
                    else
                    {
                        valu = 9999.9; //placeholder valu
                    }

                    for (int hour = sthour; hour < enhour; hour++)
                    {
                        WeatherDataHour tempHour = GetWeatherDataHour(usedDay, hour);
                        switch (wxData)
                        {
                            case (WxData.ghi):
                                valu += tempHour.ghi;
                                break;
                            case (WxData.dni):
                                valu += tempHour.dni;
                                break;
                            case (WxData.dhi):
                                valu += tempHour.dhi;
                                break;
                            case (WxData.tsc):
                                valu += tempHour.tsc;
                                break;
                        }
                    }

                    valu = valu / (enhour - sthour);

                    // Strict comparisons keep the earliest day in the group when two days tie.
                    if (upper)
                    {
                        if (valu > maxExtremeValu)
                        {
                            maxExtremeValu = valu;
                            bestDay = usedDay;
                        }
                    }
                    else
                    {
                        if (valu < maxExtremeValu)
                        {
                            maxExtremeValu = valu;
                            bestDay = usedDay;
                        }
                    }
                }

                if (bestDay != -1)
                {
                    dayIndexList.Add(bestDay);

                    for (int hour = sthour; hour < enhour; hour++)
                    {
                        WeatherDataHour tempHour = GetWeatherDataHour(bestDay, hour);
                        if (onlyDay)
                        {
                            if (tempHour.ghi > minIntensity)
                            {
                                weatherHoursAll.Add(tempHour);

                                //initialize average tot values
                                dniTotTot += tempHour.dni;
                                dhiTotTot += tempHour.dhi;
                                ghiTotTot += tempHour.ghi;
                                cloudTotTot += tempHour.tsc;

                                numDayHoursAll++;
                            }
                            else
                            {
                                nonDayDayHoursAll++;
                            }
                        }
                        else
                        {
                            weatherHoursAll.Add(tempHour);

                            //initialize average tot values
                            dniTotTot += tempHour.dni;
                            dhiTotTot += tempHour.dhi;
                            ghiTotTot += tempHour.ghi;
                            cloudTotTot += tempHour.tsc;
                        }
                    }
                }
                else
                {
                    throw new Exception("Extreme weather value day was not found");
                }

            }

            //divide tot average by weatherHourAll.Count
            dniTotAvg += dniTotTot / weatherHoursAll.Count();
            dhiTotAvg += dhiTotTot / weatherHoursAll.Count();
            ghiTotAvg += ghiTotTot / weatherHoursAll.Count();
            cloudTotAvg += cloudTotTot / weatherHoursAll.Count();

            return weatherHoursAll;
        }
        /// <summary>
        /// Reads dhi at the date's day of year and hour; it returns 0 when no data is loaded, which
        /// cannot be told apart from a stored zero.
        /// </summary>
        public double GetDiffuseHorizontalIrradiance(DateTime time)
        {
            double diffIrr = 0;

            if (weatherDataByDays != null)
            {
                // time.Hour is used directly as the list index within the day; in a leap-year date
                // after February, DayOfYear is one higher, for example December 31 2008 gives 366,
                // which is clamped to 365.
                diffIrr = GetDiffuseHorizontalIrradiance(time.DayOfYear, time.Hour);
            }

            return diffIrr;
        }
        /// <summary>
        /// Clamps the day from above and passes it to GetWeatherDataHour, which also raises days
        /// below 1 to 1; the hour is not checked.
        /// </summary>
        public double GetDiffuseHorizontalIrradiance(int dayOfYear, int hourOfDay)
        {
            double diffIrr = 0;

            if (weatherDataByDays != null)
            {
                if (dayOfYear > 365) // Skips leap day if it is included in the weather data file
                    dayOfYear = 365;

                WeatherDataHour tempHour = GetWeatherDataHour(dayOfYear, hourOfDay);

                diffIrr = tempHour.dhi;
            }

            return diffIrr;
        }
        /// <summary>
        /// dni counterpart of the diffuse getter: 0 when nothing is loaded, otherwise the record at
        /// the date's day of year and hour.
        /// </summary>
        public double GetDirectNormalIrradiance(DateTime time)
        {
            double normIrr = 0;

            if (weatherDataByDays != null)
            {
                normIrr = GetDirectNormalIrradiance(time.DayOfYear, time.Hour);
            }

            return normIrr;
        }
        /// <summary>
        /// Same clamp and lookup as the dhi version, returning the record's dni.
        /// </summary>
        public double GetDirectNormalIrradiance(int dayOfYear, int hourOfDay)
        {
            double normIrr = 0;

            if (weatherDataByDays != null)
            {
                if (dayOfYear > 365) // Skips leap day if it is included in the weather data file
                    dayOfYear = 365;

                WeatherDataHour tempHour = GetWeatherDataHour(dayOfYear, hourOfDay);

                normIrr = tempHour.dni;
            }

            return normIrr;
        }
        /// <summary>
        /// ghi counterpart of the date-based getters, with the same 0 result when no data is
        /// loaded.
        /// </summary>
        public double GetGlobalHorizontalIrradiance(DateTime time)
        {
            double globalIrr = 0;

            if (weatherDataByDays != null)
            {
                globalIrr = GetGlobalHorizontalIrradiance(time.DayOfYear, time.Hour);
            }

            return globalIrr;
        }
        /// <summary>
        /// Same clamp and lookup as the other int overloads, returning the record's ghi.
        /// </summary>
        public double GetGlobalHorizontalIrradiance(int dayOfYear, int hourOfDay)
        {
            double globalIrr = 0;

            if (weatherDataByDays != null)
            {
                if (dayOfYear > 365) // Skips leap day if it is included in the weather data file
                    dayOfYear = 365;

                WeatherDataHour tempHour = GetWeatherDataHour(dayOfYear, hourOfDay);

                globalIrr = tempHour.ghi;
            }

            return globalIrr;
        }
    }
}
