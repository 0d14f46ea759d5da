namespace ClimateData.ThorServiceV2 {
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://climateserver.autodesk.com", ConfigurationName="ThorServiceV2.IThorService")]
    public interface IThorService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://climateserver.autodesk.com/IThorService/CreateThirdPartyStation", ReplyAction="http://climateserver.autodesk.com/IThorService/CreateThirdPartyStationResponse")]
        System.Threading.Tasks.Task<int> CreateThirdPartyStationAsync(double latitude, double longitude, System.DateTime startDate, StationType stationType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://climateserver.autodesk.com/IThorService/GetThirdPartyWeatherStatus", ReplyAction="http://climateserver.autodesk.com/IThorService/GetThirdPartyWeatherStatusRespo" +
            "nse")]
        System.Threading.Tasks.Task<bool> GetThirdPartyWeatherStatusAsync();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://climateserver.autodesk.com/IThorService/GetServiceInfo", ReplyAction="http://climateserver.autodesk.com/IThorService/GetServiceInfoResponse")]
        System.Threading.Tasks.Task<string> GetServiceInfoAsync(bool crash);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://climateserver.autodesk.com/IThorService/GetStations", ReplyAction="http://climateserver.autodesk.com/IThorService/GetStationsResponse")]
        System.Threading.Tasks.Task<Station[]> GetStationsAsync(double latitude, double longitude, int count);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://climateserver.autodesk.com/IThorService/GetStationsByType", ReplyAction="http://climateserver.autodesk.com/IThorService/GetStationsByTypeResponse")]
        System.Threading.Tasks.Task<Station[]> GetStationsByTypeAsync(double latitude, double longitude, int count, StationType stationType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://climateserver.autodesk.com/IThorService/GetStationsByTypes", ReplyAction="http://climateserver.autodesk.com/IThorService/GetStationsByTypesResponse")]
        System.Threading.Tasks.Task<Station[]> GetStationsByTypesAsync(double latitude, double longitude, int count, StationType[] stationTypes);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://climateserver.autodesk.com/IThorService/GetNonGbsStations", ReplyAction="http://climateserver.autodesk.com/IThorService/GetNonGbsStationsResponse")]
        System.Threading.Tasks.Task<Station[]> GetNonGbsStationsAsync(double latitude, double longitude, int count, int wmoRegion);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://climateserver.autodesk.com/IThorService/GetDataFile", ReplyAction="http://climateserver.autodesk.com/IThorService/GetDataFileResponse")]
        System.Threading.Tasks.Task<byte[]> GetDataFileAsync(int stationId, int year, WeatherDataFileFormat format);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://climateserver.autodesk.com/IThorService/GetLoadCalcWx", ReplyAction="http://climateserver.autodesk.com/IThorService/GetLoadCalcWxResponse")]
        System.Threading.Tasks.Task<LoadCalcWx> GetLoadCalcWxAsync(int stationId, int year);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://climateserver.autodesk.com/IThorService/GetDesignDayAnnual", ReplyAction="http://climateserver.autodesk.com/IThorService/GetDesignDayAnnualResponse")]
        System.Threading.Tasks.Task<double[]> GetDesignDayAnnualAsync(int stationId, int year, string designVariable);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://climateserver.autodesk.com/IThorService/GetDesignDayMonthly", ReplyAction="http://climateserver.autodesk.com/IThorService/GetDesignDayMonthlyResponse")]
        System.Threading.Tasks.Task<double[][]> GetDesignDayMonthlyAsync(int stationId, int year, string designVariable);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://climateserver.autodesk.com/IThorService/GetStation", ReplyAction="http://climateserver.autodesk.com/IThorService/GetStationResponse")]
        System.Threading.Tasks.Task<Station> GetStationAsync(int stationId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://climateserver.autodesk.com/IThorService/GetClimateZone", ReplyAction="http://climateserver.autodesk.com/IThorService/GetClimateZoneResponse")]
        System.Threading.Tasks.Task<string> GetClimateZoneAsync(int stationId, int year);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://climateserver.autodesk.com/IThorService/GetAnnualAvg", ReplyAction="http://climateserver.autodesk.com/IThorService/GetAnnualAvgResponse")]
        System.Threading.Tasks.Task<float> GetAnnualAvgAsync(int stationId, int year, string wxVariable);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://climateserver.autodesk.com/IThorService/GetMonthlyAvgs", ReplyAction="http://climateserver.autodesk.com/IThorService/GetMonthlyAvgsResponse")]
        System.Threading.Tasks.Task<float[]> GetMonthlyAvgsAsync(int stationId, int year, string wxVariable);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://climateserver.autodesk.com/IThorService/GetDegreeDays", ReplyAction="http://climateserver.autodesk.com/IThorService/GetDegreeDaysResponse")]
        System.Threading.Tasks.Task<DegreeDay[]> GetDegreeDaysAsync(int stationId, int year, int[] thresholds);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://climateserver.autodesk.com/IThorService/GetStationsByRadius", ReplyAction="http://climateserver.autodesk.com/IThorService/GetStationsByRadiusResponse")]
        System.Threading.Tasks.Task<Station[]> GetStationsByRadiusAsync(double latitude, double longitude, double radius, StationType stationType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://climateserver.autodesk.com/IThorService/GetWindRose", ReplyAction="http://climateserver.autodesk.com/IThorService/GetWindRoseResponse")]
        System.Threading.Tasks.Task<float[][]> GetWindRoseAsync(int stationId, int year, int beginHour, int endHour);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://climateserver.autodesk.com/IThorService/GetWindRoseByMonth", ReplyAction="http://climateserver.autodesk.com/IThorService/GetWindRoseByMonthResponse")]
        System.Threading.Tasks.Task<float[][]> GetWindRoseByMonthAsync(int stationId, int year, int beginMonth, int endMonth, int beginHour, int endHour);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://climateserver.autodesk.com/IThorService/GetHourlyData", ReplyAction="http://climateserver.autodesk.com/IThorService/GetHourlyDataResponse")]
        System.Threading.Tasks.Task<int[][]> GetHourlyDataAsync(int stationId, int year, int beginHour, int endHour, WeatherType[] wxTypes);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://climateserver.autodesk.com/IThorService/GetHourlyDataByMonth", ReplyAction="http://climateserver.autodesk.com/IThorService/GetHourlyDataByMonthResponse")]
        System.Threading.Tasks.Task<int[][]> GetHourlyDataByMonthAsync(int stationId, int year, int beginMonth, int endMonth, WeatherType[] wxTypes);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://climateserver.autodesk.com/IThorService/GetHourlyDataByDates", ReplyAction="http://climateserver.autodesk.com/IThorService/GetHourlyDataByDatesResponse")]
        System.Threading.Tasks.Task<int[][]> GetHourlyDataByDatesAsync(int stationId, int year, System.DateTime startDate, System.DateTime endDate, WeatherType[] wxTypes);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://climateserver.autodesk.com/IThorService/HasDetailedData", ReplyAction="http://climateserver.autodesk.com/IThorService/HasDetailedDataResponse")]
        System.Threading.Tasks.Task<bool> HasDetailedDataAsync(int stationId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://climateserver.autodesk.com/IThorService/GetDescription", ReplyAction="http://climateserver.autodesk.com/IThorService/GetDescriptionResponse")]
        System.Threading.Tasks.Task<string> GetDescriptionAsync(int stationId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://climateserver.autodesk.com/IThorService/TestSQLite", ReplyAction="http://climateserver.autodesk.com/IThorService/TestSQLiteResponse")]
        System.Threading.Tasks.Task<string> TestSQLiteAsync(int stationId, int year);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://climateserver.autodesk.com/IThorService/TestGetFile", ReplyAction="http://climateserver.autodesk.com/IThorService/TestGetFileResponse")]
        System.Threading.Tasks.Task<byte[]> TestGetFileAsync(string filename);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://climateserver.autodesk.com/IThorService/GetDesignDays", ReplyAction="http://climateserver.autodesk.com/IThorService/GetDesignDaysResponse")]
        System.Threading.Tasks.Task<DesignDay[]> GetDesignDaysAsync(int stationId, int year, double[] percents);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://climateserver.autodesk.com/IThorService/GetDesignConditions", ReplyAction="http://climateserver.autodesk.com/IThorService/GetDesignConditionsResponse")]
        System.Threading.Tasks.Task<DesignConditions> GetDesignConditionsAsync(int stationId, int year, double[] percents);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://climateserver.autodesk.com/IThorService/GetFrequency", ReplyAction="http://climateserver.autodesk.com/IThorService/GetFrequencyResponse")]
        System.Threading.Tasks.Task<Frequency[][]> GetFrequencyAsync(int stationId, int year, FrequencyParameter[] parameters);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://climateserver.autodesk.com/IThorService/GetAnnualProxyRain", ReplyAction="http://climateserver.autodesk.com/IThorService/GetAnnualProxyRainResponse")]
        System.Threading.Tasks.Task<double> GetAnnualProxyRainAsync(double latitude, double longitude);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://climateserver.autodesk.com/IThorService/GetStationReport", ReplyAction="http://climateserver.autodesk.com/IThorService/GetStationReportResponse")]
        System.Threading.Tasks.Task<StationReport> GetStationReportAsync(int stationId, int year, bool monthly);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://climateserver.autodesk.com/IThorService/GetStationReports", ReplyAction="http://climateserver.autodesk.com/IThorService/GetStationReportsResponse")]
        System.Threading.Tasks.Task<StationReport[]> GetStationReportsAsync(int[] stationIds, int[] years, bool monthly);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://climateserver.autodesk.com/IThorService/DeleteThirdPartyWeatherStation", ReplyAction="http://climateserver.autodesk.com/IThorService/DeleteThirdPartyWeatherStationRes" +
            "ponse")]
        System.Threading.Tasks.Task<bool> DeleteThirdPartyWeatherStationAsync(int stationId);
    }
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="StationType", Namespace="http://schemas.datacontract.org/2004/07/ThorWCF.Contract")]
    public enum StationType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GBS = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TMY2 = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CCZ = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IWEC = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CWEC = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SWERA = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        STD140 = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CSWD = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UK = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UTIL = 90,
    }
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="WeatherDataFileFormat", Namespace="http://schemas.datacontract.org/2004/07/ThorWCF.Contract")]
    public enum WeatherDataFileFormat : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Wea = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Bin = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Csv = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MRA = 3,
    }
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="WeatherType", Namespace="http://schemas.datacontract.org/2004/07/ThorWCF.Contract")]
    public enum WeatherType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        hour_of_year = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Year = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Month = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Day = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Hour = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GlobalHorzRad = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DirNorRad = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DiffHorzRad = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TotalSkyCover = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DryBulbTemp = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DewPointTemp = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RH = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Pressure = 12,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WindDir = 13,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        WindSpeed = 14,
    }
}
