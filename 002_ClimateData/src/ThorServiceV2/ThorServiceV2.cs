namespace ClimateData.ThorServiceV2 {
    using System.Runtime.Serialization;
    
    /// <summary>
    /// Describes a weather station from which climate data is gathered.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Station", Namespace="http://schemas.datacontract.org/2004/07/ThorWCF.Contract")]
    public class Station : object {
        
        private string CityField;
        
        private System.Nullable<int> CountryIdField;
        
        private int[] DataYearsField;
        
        private string DescriptionField;
        
        private System.Nullable<double> DistanceField;
        
        private System.Nullable<int> ElevationField;
        
        private string FileNameField;
        
        private int GWbanField;
        
        private bool HasDetailedDataField;
        
        private int IdField;
        
        private double LatitudeField;
        
        private double LongitudeField;
        
        private bool ObservationField;
        
        private bool OrigTmy2Field;
        
        private int PartitionIdField;
        
        private string StateField;

        private StationType StationTypeField;

        private int TimeZoneField;

        private int WbanField;

        private int WmoRegionField;

        /// <summary>
        /// Gets and sets the city name.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string City {
            get {
                return this.CityField;
            }
            set {
                this.CityField = value;
            }
        }

        /// <summary>
        /// Gets and sets the id of the country in which the station is.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> CountryId {
            get {
                return this.CountryIdField;
            }
            set {
                this.CountryIdField = value;
            }
        }

        /// <summary>
        /// Gets the years for which data is available in this
        /// station.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int[] DataYears {
            get {
                return this.DataYearsField;
            }
            set {
                this.DataYearsField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the description of the station.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Description {
            get {
                return this.DescriptionField;
            }
            set {
                this.DescriptionField = value;
            }
        }

        /// <summary>
        /// Gets and sets the distance of the station 
        /// from a specific latitude and longitude.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<double> Distance {
            get {
                return this.DistanceField;
            }
            set {
                this.DistanceField = value;
            }
        }

        /// <summary>
        /// Gets the elevation of the station in meters.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> Elevation {
            get {
                return this.ElevationField;
            }
            set {
                this.ElevationField = value;
            }
        }
        
        /// <summary>
        /// Gets the name of the .BIN file that contains this
        /// station's hourly data.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FileName {
            get {
                return this.FileNameField;
            }
            set {
                this.FileNameField = value;
            }
        }
        
        /// <summary>
        /// Gets the GW BAN identifier for the weather station.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int GWban {
            get {
                return this.GWbanField;
            }
            set {
                this.GWbanField = value;
            }
        }
        
        /// <summary>
        /// Gets if the weather station has detailed data.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool HasDetailedData {
            get {
                return this.HasDetailedDataField;
            }
            set {
                this.HasDetailedDataField = value;
            }
        }

        /// <summary>
        /// Gets the id of the downloadable data file.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Id {
            get {
                return this.IdField;
            }
            set {
                this.IdField = value;
            }
        }
        
        /// <summary>
        /// Gets the latitude in decimal degrees.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double Latitude {
            get {
                return this.LatitudeField;
            }
            set {
                this.LatitudeField = value;
            }
        }
        
        /// <summary>
        /// Gets the longitude in decimal degrees.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double Longitude {
            get {
                return this.LongitudeField;
            }
            set {
                this.LongitudeField = value;
            }
        }
        
        /// <summary>
        /// Gets if the weather station is an observation station as opposed
        /// to a meteorological station.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Observation {
            get {
                return this.ObservationField;
            }
            set {
                this.ObservationField = value;
            }
        }
        
        /// <summary>
        /// Gets if the given weather station is an original TMY2 station.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool OrigTmy2 {
            get {
                return this.OrigTmy2Field;
            }
            set {
                this.OrigTmy2Field = value;
            }
        }

        /// <summary>
        /// Gets the internal ID for the partition.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PartitionId {
            get {
                return this.PartitionIdField;
            }
            set {
                this.PartitionIdField = value;
            }
        }
        
        /// <summary>
        /// Gets the state in which this station is.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string State {
            get {
                return this.StateField;
            }
            set {
                this.StateField = value;
            }
        }
        
        /// <summary>
        /// Gets the type of station - for example TMY3, TMY2, IWEC.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public StationType StationType {
            get {
                return this.StationTypeField;
            }
            set {
                this.StationTypeField = value;
            }
        }
        
        /// <summary>
        /// Gets the time zone in which this station is.  Time zones are specified in
        /// offsets +/- GMT.  Time zones without adjustments for Daylight Savings Time are used.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int TimeZone {
            get {
                return this.TimeZoneField;
            }
            set {
                this.TimeZoneField = value;
            }
        }
        
        /// <summary>
        /// Gets the WBAN identifier for the station.  This is 0 for 
        /// third party stations.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Wban {
            get {
                return this.WbanField;
            }
            set {
                this.WbanField = value;
            }
        }
        
        /// <summary>
        /// Gets the WMO region in which this station is.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int WmoRegion {
            get {
                return this.WmoRegionField;
            }
            set {
                this.WmoRegionField = value;
            }
        }
    }
    
    /// <summary>
    /// A container for WeatherAnalyzer's "LoadCalcWx.txt" file.  Note that
    /// WeatherAnalyzer computes all values internally each time you ask for
    /// this data.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="LoadCalcWx", Namespace="http://schemas.datacontract.org/2004/07/ThorWCF.Contract")]
    public class LoadCalcWx : object {
        
        private float clearnessField;
        
        private float[] coolingDryBulbField;
        
        private float[] coolingWetBulbField;
        
        private System.Nullable<int> elevationField;
        
        private float heatingDryBulbField;

        private float[] meanDailyRangeField;

        /// <summary>
        /// Gets the clearness based upon direct, diffuse, and clear
        /// day direct (solar radiation and solar illuminance).
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float clearness {
            get {
                return this.clearnessField;
            }
            set {
                this.clearnessField = value;
            }
        }
        
        /// <summary>
        /// Gets the cooling dry bulb for each month.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float[] coolingDryBulb {
            get {
                return this.coolingDryBulbField;
            }
            set {
                this.coolingDryBulbField = value;
            }
        }

        /// <summary>
        /// Gets the cooling wet bulb for each month.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float[] coolingWetBulb {
            get {
                return this.coolingWetBulbField;
            }
            set {
                this.coolingWetBulbField = value;
            }
        }

        /// <summary>
        /// Gets the elevation of the weather station.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> elevation {
            get {
                return this.elevationField;
            }
            set {
                this.elevationField = value;
            }
        }
        
        /// <summary>
        /// Gets the heating DB
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float heatingDryBulb {
            get {
                return this.heatingDryBulbField;
            }
            set {
                this.heatingDryBulbField = value;
            }
        }

        /// <summary>
        /// Gets the mean daily range of dry bulb temperature
        /// for each month.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float[] meanDailyRange {
            get {
                return this.meanDailyRangeField;
            }
            set {
                this.meanDailyRangeField = value;
            }
        }
    }
    
    /// <summary>
    /// Contains data about the heating and cooling degree days based upon a specific
    /// base temperature.  Heating and cooling degree days are usually based upon 
    /// 65F, but any base temperature can be used.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DegreeDay", Namespace="http://schemas.datacontract.org/2004/07/ThorWCF.Contract")]
    public class DegreeDay : object {
        
        private double CoolingDegreeDayField;
        
        private double HeatingDegreeDayField;

        /// <summary>
        /// Gets the base cooling degree days for the station.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double CoolingDegreeDay {
            get {
                return this.CoolingDegreeDayField;
            }
            set {
                this.CoolingDegreeDayField = value;
            }
        }

        /// <summary>
        /// Gets the base heating degree days for the station.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double HeatingDegreeDay {
            get {
                return this.HeatingDegreeDayField;
            }
            set {
                this.HeatingDegreeDayField = value;
            }
        }
    }
    
    /// <summary>
    /// Contains design day data from ASHRAE 142 with dry bulb and 
    /// mean coincident wet bulb temperatures.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DesignDay", Namespace="http://schemas.datacontract.org/2004/07/ThorWCF.Contract")]
    public class DesignDay : object {
        
        private double CoolingDryBulbField;
        
        private double CoolingMcwbField;
        
        private double HeatingDryBulbField;

        private double HeatingMcwbField;

        /// <summary>
        /// Gets the cooling dry bulb temperature.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double CoolingDryBulb {
            get {
                return this.CoolingDryBulbField;
            }
            set {
                this.CoolingDryBulbField = value;
            }
        }
        
        /// <summary>
        /// Gets the mean conincident wet bulb temperature.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double CoolingMcwb {
            get {
                return this.CoolingMcwbField;
            }
            set {
                this.CoolingMcwbField = value;
            }
        }

        /// <summary>
        /// Gets the heating dry bulb temperature.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double HeatingDryBulb {
            get {
                return this.HeatingDryBulbField;
            }
            set {
                this.HeatingDryBulbField = value;
            }
        }
        
        /// <summary>
        /// Gets the mean conincident wet bulb temperature.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double HeatingMcwb {
            get {
                return this.HeatingMcwbField;
            }
            set {
                this.HeatingMcwbField = value;
            }
        }
    }
    
    /// <summary>
    /// The design conditions for the station.  
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DesignConditions", Namespace="http://schemas.datacontract.org/2004/07/ThorWCF.Contract")]
    public class DesignConditions : object {
        
        private DesignDay[] AnnualDesignDaysField;
        
        private MonthlyDesignCondition[] MonthylyDesignConditionsField;

        /// <summary>
        /// Gets or sets the annual design days.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DesignDay[] AnnualDesignDays {
            get {
                return this.AnnualDesignDaysField;
            }
            set {
                this.AnnualDesignDaysField = value;
            }
        }
        
        /// <summary>
        /// Gets  or sets the monthly design conditions - one for each month.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public MonthlyDesignCondition[] MonthylyDesignConditions {
            get {
                return this.MonthylyDesignConditionsField;
            }
            set {
                this.MonthylyDesignConditionsField = value;
            }
        }
    }
    
    /// <summary>
    /// Monthly design condition
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MonthlyDesignCondition", Namespace="http://schemas.datacontract.org/2004/07/ThorWCF.Contract")]
    public class MonthlyDesignCondition : object {
        
        private double AverageDailyMonthlyMaxField;
        
        private double AverageDailyMonthlyMinField;

        private DesignDay[] DesignDaysField;

        /// <summary>
        /// Gets the average daily maximum for the month.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double AverageDailyMonthlyMax {
            get {
                return this.AverageDailyMonthlyMaxField;
            }
            set {
                this.AverageDailyMonthlyMaxField = value;
            }
        }
        
        /// <summary>
        /// Gets the average daily minimum for the month.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double AverageDailyMonthlyMin {
            get {
                return this.AverageDailyMonthlyMinField;
            }
            set {
                this.AverageDailyMonthlyMinField = value;
            }
        }
        
        /// <summary>
        /// Gets the design days for this month.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DesignDay[] DesignDays {
            get {
                return this.DesignDaysField;
            }
            set {
                this.DesignDaysField = value;
            }
        }
    }
    
    /// <summary>
    /// Represents a frequency distribution based upon a set of filtering parameters.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="FrequencyParameter", Namespace="http://schemas.datacontract.org/2004/07/ThorWCF.Contract")]
    public class FrequencyParameter : object {
        
        private int BeginHourField;
        
        private int BeginMonthField;
        
        private int EndHourField;
        
        private int EndMonthField;
        
        private bool IgnoreZeroValuesField;
        
        private int IntervalField;

        private WeatherType WeatherTypeField;

        /// <summary>
        /// Gets and sets the beginning hour (inclusive).
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int BeginHour {
            get {
                return this.BeginHourField;
            }
            set {
                this.BeginHourField = value;
            }
        }
        
        /// <summary>
        /// Gets and sets the begin month to include in the calculation.
        /// 0 = January
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int BeginMonth {
            get {
                return this.BeginMonthField;
            }
            set {
                this.BeginMonthField = value;
            }
        }
        
        /// <summary>
        /// Gets and sets the ending hour (inclusive).
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int EndHour {
            get {
                return this.EndHourField;
            }
            set {
                this.EndHourField = value;
            }
        }
        
        /// <summary>
        /// Gets and sets the ending month to include in the calculation.
        /// 11 = December
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int EndMonth {
            get {
                return this.EndMonthField;
            }
            set {
                this.EndMonthField = value;
            }
        }
        
        /// <summary>
        /// Gets and sets if the values that are zero should be ignored.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IgnoreZeroValues {
            get {
                return this.IgnoreZeroValuesField;
            }
            set {
                this.IgnoreZeroValuesField = value;
            }
        }
        
        /// <summary>
        /// Gets and sets the interval used to calculate the distribution = 0-interval, 
        /// interval-interval*2..., 
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Interval {
            get {
                return this.IntervalField;
            }
            set {
                this.IntervalField = value;
            }
        }

        /// <summary>
        /// Gets and sets the type of weather data for which to compute the distribution.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public WeatherType WeatherType {
            get {
                return this.WeatherTypeField;
            }
            set {
                this.WeatherTypeField = value;
            }
        }
    }
    
    /// <summary>
    /// Computed as a result of a call to the GetFrequency method in the WCF Service.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Frequency", Namespace="http://schemas.datacontract.org/2004/07/ThorWCF.Contract")]
    public class Frequency : object {
        
        private int BinField;
        
        private double CumlPercentField;

        private double PercentField;

        /// <summary>
        /// Gets the computed bin name.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Bin {
            get {
                return this.BinField;
            }
            set {
                this.BinField = value;
            }
        }
        
        /// <summary>
        /// Gets the cumulative percent reaching this point.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double CumlPercent {
            get {
                return this.CumlPercentField;
            }
            set {
                this.CumlPercentField = value;
            }
        }
        
        /// <summary>
        /// Gets the percent of the total to which this bin applies.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double Percent {
            get {
                return this.PercentField;
            }
            set {
                this.PercentField = value;
            }
        }
    }
    
    /// <summary>
    /// The station report for a single station (you only need a single station ID or lat/lon)
    /// If specify a station ID, then if the year is -1, you will get the Annual Summary Report.
    /// If you precede with a year, you will get the Annual Summary Report for that year.
    /// If have a year with "Monthly" flag as true, will get Monthly Summary Report.  
    /// If you have a year with "Monthly" flag as false, will get Typical Design Year Report.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="StationReport", Namespace="http://schemas.datacontract.org/2004/07/ThorWCF.Contract")]
    public class StationReport : object {
        
        private string ClimateZoneField;
        
        private DegreeDay[] DegreeDaysField;
        
        private DesignConditions DesignConditonsField;

        private Station StationField;

        /// <summary>
        /// Gets the IECC climat zone for the weather station.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ClimateZone {
            get {
                return this.ClimateZoneField;
            }
            set {
                this.ClimateZoneField = value;
            }
        }
        
        /// <summary>
        /// The degree days at the important base temperatures - 60, 65, 70, and 75 F.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DegreeDay[] DegreeDays {
            get {
                return this.DegreeDaysField;
            }
            set {
                this.DegreeDaysField = value;
            }
        }

        /// <summary>
        /// The design conditions for the monthly and annual design days for this station.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DesignConditions DesignConditons {
            get {
                return this.DesignConditonsField;
            }
            set {
                this.DesignConditonsField = value;
            }
        }
        
        /// <summary>
        /// Contains the station information.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Station Station {
            get {
                return this.StationField;
            }
            set {
                this.StationField = value;
            }
        }
    }
}

namespace ClimateData.ThorServiceV2 {
    
    
    /// <summary>
    /// The WeatherService lets users interrogate a database of weather
    /// information based upon a set of parameters:
    ///  - Lat/lon
    ///  - Station id
    ///  - Hourly / Annual
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    public class ThorServiceClient : System.ServiceModel.ClientBase<IThorService>, IThorService {
        
        public ThorServiceClient() : 
                base(ThorServiceClient.GetDefaultBinding(), ThorServiceClient.GetDefaultEndpointAddress()) {
            this.Endpoint.Name = EndpointConfiguration.BasicHttpBinding_IThorService.ToString();
        }
        
        public ThorServiceClient(EndpointConfiguration endpointConfiguration) : 
                base(ThorServiceClient.GetBindingForEndpoint(endpointConfiguration), ThorServiceClient.GetEndpointAddress(endpointConfiguration)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        public ThorServiceClient(EndpointConfiguration endpointConfiguration, string remoteAddress) : 
                base(ThorServiceClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        public ThorServiceClient(EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(ThorServiceClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        public ThorServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        public System.Threading.Tasks.Task<int> CreateThirdPartyStationAsync(double latitude, double longitude, System.DateTime startDate, StationType stationType) {
            return base.Channel.CreateThirdPartyStationAsync(latitude, longitude, startDate, stationType);
        }

        public System.Threading.Tasks.Task<bool> GetThirdPartyWeatherStatusAsync() {
            return base.Channel.GetThirdPartyWeatherStatusAsync();
        }

        public System.Threading.Tasks.Task<string> GetServiceInfoAsync(bool crash) {
            return base.Channel.GetServiceInfoAsync(crash);
        }

        public System.Threading.Tasks.Task<Station[]> GetStationsAsync(double latitude, double longitude, int count) {
            return base.Channel.GetStationsAsync(latitude, longitude, count);
        }

        public System.Threading.Tasks.Task<Station[]> GetStationsByTypeAsync(double latitude, double longitude, int count, StationType stationType) {
            return base.Channel.GetStationsByTypeAsync(latitude, longitude, count, stationType);
        }
        
        public System.Threading.Tasks.Task<Station[]> GetStationsByTypesAsync(double latitude, double longitude, int count, StationType[] stationTypes) {
            return base.Channel.GetStationsByTypesAsync(latitude, longitude, count, stationTypes);
        }

        public System.Threading.Tasks.Task<Station[]> GetNonGbsStationsAsync(double latitude, double longitude, int count, int wmoRegion) {
            return base.Channel.GetNonGbsStationsAsync(latitude, longitude, count, wmoRegion);
        }

        public System.Threading.Tasks.Task<byte[]> GetDataFileAsync(int stationId, int year, WeatherDataFileFormat format) {
            return base.Channel.GetDataFileAsync(stationId, year, format);
        }

        public System.Threading.Tasks.Task<LoadCalcWx> GetLoadCalcWxAsync(int stationId, int year) {
            return base.Channel.GetLoadCalcWxAsync(stationId, year);
        }

        public System.Threading.Tasks.Task<double[]> GetDesignDayAnnualAsync(int stationId, int year, string designVariable) {
            return base.Channel.GetDesignDayAnnualAsync(stationId, year, designVariable);
        }
        
        public System.Threading.Tasks.Task<double[][]> GetDesignDayMonthlyAsync(int stationId, int year, string designVariable) {
            return base.Channel.GetDesignDayMonthlyAsync(stationId, year, designVariable);
        }

        public System.Threading.Tasks.Task<Station> GetStationAsync(int stationId) {
            return base.Channel.GetStationAsync(stationId);
        }

        public System.Threading.Tasks.Task<string> GetClimateZoneAsync(int stationId, int year) {
            return base.Channel.GetClimateZoneAsync(stationId, year);
        }

        public System.Threading.Tasks.Task<float> GetAnnualAvgAsync(int stationId, int year, string wxVariable) {
            return base.Channel.GetAnnualAvgAsync(stationId, year, wxVariable);
        }

        public System.Threading.Tasks.Task<float[]> GetMonthlyAvgsAsync(int stationId, int year, string wxVariable) {
            return base.Channel.GetMonthlyAvgsAsync(stationId, year, wxVariable);
        }

        public System.Threading.Tasks.Task<DegreeDay[]> GetDegreeDaysAsync(int stationId, int year, int[] thresholds) {
            return base.Channel.GetDegreeDaysAsync(stationId, year, thresholds);
        }

        public System.Threading.Tasks.Task<Station[]> GetStationsByRadiusAsync(double latitude, double longitude, double radius, StationType stationType) {
            return base.Channel.GetStationsByRadiusAsync(latitude, longitude, radius, stationType);
        }

        public System.Threading.Tasks.Task<float[][]> GetWindRoseAsync(int stationId, int year, int beginHour, int endHour) {
            return base.Channel.GetWindRoseAsync(stationId, year, beginHour, endHour);
        }

        public System.Threading.Tasks.Task<float[][]> GetWindRoseByMonthAsync(int stationId, int year, int beginMonth, int endMonth, int beginHour, int endHour) {
            return base.Channel.GetWindRoseByMonthAsync(stationId, year, beginMonth, endMonth, beginHour, endHour);
        }

        public System.Threading.Tasks.Task<int[][]> GetHourlyDataAsync(int stationId, int year, int beginHour, int endHour, WeatherType[] wxTypes) {
            return base.Channel.GetHourlyDataAsync(stationId, year, beginHour, endHour, wxTypes);
        }

        public System.Threading.Tasks.Task<int[][]> GetHourlyDataByMonthAsync(int stationId, int year, int beginMonth, int endMonth, WeatherType[] wxTypes) {
            return base.Channel.GetHourlyDataByMonthAsync(stationId, year, beginMonth, endMonth, wxTypes);
        }

        public System.Threading.Tasks.Task<int[][]> GetHourlyDataByDatesAsync(int stationId, int year, System.DateTime startDate, System.DateTime endDate, WeatherType[] wxTypes) {
            return base.Channel.GetHourlyDataByDatesAsync(stationId, year, startDate, endDate, wxTypes);
        }

        public System.Threading.Tasks.Task<bool> HasDetailedDataAsync(int stationId) {
            return base.Channel.HasDetailedDataAsync(stationId);
        }

        public System.Threading.Tasks.Task<string> GetDescriptionAsync(int stationId) {
            return base.Channel.GetDescriptionAsync(stationId);
        }

        public System.Threading.Tasks.Task<string> TestSQLiteAsync(int stationId, int year) {
            return base.Channel.TestSQLiteAsync(stationId, year);
        }

        public System.Threading.Tasks.Task<byte[]> TestGetFileAsync(string filename) {
            return base.Channel.TestGetFileAsync(filename);
        }

        public System.Threading.Tasks.Task<DesignDay[]> GetDesignDaysAsync(int stationId, int year, double[] percents) {
            return base.Channel.GetDesignDaysAsync(stationId, year, percents);
        }

        public System.Threading.Tasks.Task<DesignConditions> GetDesignConditionsAsync(int stationId, int year, double[] percents) {
            return base.Channel.GetDesignConditionsAsync(stationId, year, percents);
        }

        public System.Threading.Tasks.Task<Frequency[][]> GetFrequencyAsync(int stationId, int year, FrequencyParameter[] parameters) {
            return base.Channel.GetFrequencyAsync(stationId, year, parameters);
        }

        public System.Threading.Tasks.Task<double> GetAnnualProxyRainAsync(double latitude, double longitude) {
            return base.Channel.GetAnnualProxyRainAsync(latitude, longitude);
        }

        public System.Threading.Tasks.Task<StationReport> GetStationReportAsync(int stationId, int year, bool monthly) {
            return base.Channel.GetStationReportAsync(stationId, year, monthly);
        }

        public System.Threading.Tasks.Task<StationReport[]> GetStationReportsAsync(int[] stationIds, int[] years, bool monthly) {
            return base.Channel.GetStationReportsAsync(stationIds, years, monthly);
        }

        public System.Threading.Tasks.Task<bool> DeleteThirdPartyWeatherStationAsync(int stationId) {
            return base.Channel.DeleteThirdPartyWeatherStationAsync(stationId);
        }
        
        public virtual System.Threading.Tasks.Task OpenAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }
        
        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.BasicHttpBinding_IThorService)) {
                System.ServiceModel.BasicHttpBinding result = new System.ServiceModel.BasicHttpBinding();
                result.MaxBufferSize = int.MaxValue;
                result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                result.MaxReceivedMessageSize = int.MaxValue;
                result.AllowCookies = true;
                return result;
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        private static System.ServiceModel.EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.BasicHttpBinding_IThorService)) {
                return new System.ServiceModel.EndpointAddress("http://climateserver.example/v2/ThorService.svc");
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        private static System.ServiceModel.Channels.Binding GetDefaultBinding() {
            return ThorServiceClient.GetBindingForEndpoint(EndpointConfiguration.BasicHttpBinding_IThorService);
        }
        
        private static System.ServiceModel.EndpointAddress GetDefaultEndpointAddress() {
            return ThorServiceClient.GetEndpointAddress(EndpointConfiguration.BasicHttpBinding_IThorService);
        }
        
        public enum EndpointConfiguration {
            
            BasicHttpBinding_IThorService,
        }
    }
}

namespace ClimateData {
    
    
    /// <summary>
    /// The WeatherService lets users interrogate a database of weather
    /// information based upon a set of parameters:
    ///  - Lat/lon
    ///  - Station id
    ///  - Hourly / Annual
    /// </summary>
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://climateserver.autodesk.com", Name="IThorService")]
    public interface IWeatherService {
        
        /// <summary>
        /// Gets service information - primarily intended to make sure that the correct
        /// data has been downloaded to the server and the year is right.
        /// </summary>
        /// <returns>A string that describes service information.</returns>
        [System.ServiceModel.OperationContractAttribute()]
        string GetServiceInfo(bool crash);
        
        /// <summary>
        /// Gets the closest weather stations to the destination lat/lon.
        /// </summary>
        /// <param name="latitude">The latittude of interest.</param>
        /// <param name="longitude">The longitude of interest.</param>
        /// <param name="count">The number of stations to get.</param>
        /// <returns>An array of weather stations in increasing distance from the 
        /// given latitude and longitude.</returns>
        [System.ServiceModel.OperationContractAttribute()]
        ClimateData.ThorServiceV2.Station[] GetStations(double latitude, double longitude, int count);
        
        /// <summary>
        /// Gets the given statistic as a list of 12 monthly values.  The monthly values 
        /// are based upon average values for all years.
        /// </summary>
        /// <param name="stationId">The station id of interest.</param>
        /// <param name="year">The year of interest.  Use flag -1 to ignore year and include all
        /// recorded years.</param>
        /// <param name="wxVariable">The weather variable of interest.  Use one of the CWEATHER_*
        /// flags, such as "CWEATHER_DRY_BULB".</param>
        /// <returns>An array of floating point values with one value per month.</returns>
        [System.ServiceModel.OperationContractAttribute()]
        float[] GetMonthlyAvgs(int stationId, int year, string wxVariable);
        
        /// <summary>
        /// Gets a downloadable file from a weather station based upon
        /// its station.  Note that some stations have real hourly data,
        /// while others may have monthly data (specified with the DetailedData
        /// flag) - only stations with detailed data may be downloaded or
        /// accessed using calls like GetHourlyData.
        /// </summary>
        /// <param name="stationId">The id of the weather station.</param>
        /// <param name="year">The year of interest.</param>
        /// <param name="fileFormat">The .BIN, .EPW, .TMY2, or .ARC format for the weather
        /// file.</param>
        /// <returns>A byte block containing the data file.</returns>
        [System.ServiceModel.OperationContractAttribute()]
        byte[] GetDataFile(int stationId, int year, [System.ServiceModel.MessageParameterAttribute(Name="format")] ClimateData.ThorServiceV2.WeatherDataFileFormat fileFormat);
        
        /// <summary>
        /// Gets if the weather station has detailed hourly data.
        /// </summary>
        /// <param name="stationId">The station of interest.</param>
        /// <returns>A Boolean value indicating if the station has detailed data.</returns>
        [System.ServiceModel.OperationContractAttribute()]
        bool HasDetailedData(int stationId);
        
        /// <summary>
        /// Gets the climate zone for the station.
        /// </summary>
        /// <param name="stationId">The id of the weather station.</param>
        /// <param name="year">The year of interest.  The year can be specified, or -1
        /// to use all years in the file.</param>
        /// <returns>The climate zone, as a string. This is a string such as 2B and an
        /// empty string if the data could not be determined.</returns>
        [System.ServiceModel.OperationContractAttribute()]
        string GetClimateZone(int stationId, int year);
    }
}
