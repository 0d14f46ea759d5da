namespace InsolationAnalysis.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SolarAnalysis.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string AbortCalc {
            get {
                return ResourceManager.GetString("AbortCalc", resourceCulture);
            }
        }

        internal static string AddInName {
            get {
                return ResourceManager.GetString("AddInName", resourceCulture);
            }
        }

        internal static string Alert {
            get {
                return ResourceManager.GetString("Alert", resourceCulture);
            }
        }

        internal static string AnalysisDisplayStyle {
            get {
                return ResourceManager.GetString("AnalysisDisplayStyle", resourceCulture);
            }
        }

        internal static string AnalysisGridText {
            get {
                return ResourceManager.GetString("AnalysisGridText", resourceCulture);
            }
        }

        internal static string AnalysisPointsEstimate {
            get {
                return ResourceManager.GetString("AnalysisPointsEstimate", resourceCulture);
            }
        }

        internal static string AnalysisPointsEstimateShort {
            get {
                return ResourceManager.GetString("AnalysisPointsEstimateShort", resourceCulture);
            }
        }

        internal static string AnalyzeButtonText1 {
            get {
                return ResourceManager.GetString("AnalyzeButtonText1", resourceCulture);
            }
        }

        internal static string AnalyzeButtonText2 {
            get {
                return ResourceManager.GetString("AnalyzeButtonText2", resourceCulture);
            }
        }

        internal static string AnalyzeInDifferentView {
            get {
                return ResourceManager.GetString("AnalyzeInDifferentView", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap ArrowCursor {
            get {
                object obj = ResourceManager.GetObject("ArrowCursor", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string AverageInsolationLabel {
            get {
                return ResourceManager.GetString("AverageInsolationLabel", resourceCulture);
            }
        }

        internal static string AVFCustomSchemaName {
            get {
                return ResourceManager.GetString("AVFCustomSchemaName", resourceCulture);
            }
        }

        internal static string AVFStyle_SolarAnalysisAnnual200kwh {
            get {
                return ResourceManager.GetString("AVFStyle_SolarAnalysisAnnual200kwh", resourceCulture);
            }
        }

        internal static string AVFStyle_SolarAnalysisAnnual500kwh {
            get {
                return ResourceManager.GetString("AVFStyle_SolarAnalysisAnnual500kwh", resourceCulture);
            }
        }

        internal static string AVFStyle_SolarAnalysisDaily10kwh {
            get {
                return ResourceManager.GetString("AVFStyle_SolarAnalysisDaily10kwh", resourceCulture);
            }
        }

        internal static string AVFStyle_SolarAnalysisDaily2kwh {
            get {
                return ResourceManager.GetString("AVFStyle_SolarAnalysisDaily2kwh", resourceCulture);
            }
        }

        internal static string AVFStyle_SolarAnalysisDaily5kwh {
            get {
                return ResourceManager.GetString("AVFStyle_SolarAnalysisDaily5kwh", resourceCulture);
            }
        }

        internal static string AVFStyle_SolarAnalysisDefault {
            get {
                return ResourceManager.GetString("AVFStyle_SolarAnalysisDefault", resourceCulture);
            }
        }

        internal static string AVFStyle_SolarAnalysisDefaultPts {
            get {
                return ResourceManager.GetString("AVFStyle_SolarAnalysisDefaultPts", resourceCulture);
            }
        }

        internal static string AVFStyle_SolarAnalysisHourly1000kwh {
            get {
                return ResourceManager.GetString("AVFStyle_SolarAnalysisHourly1000kwh", resourceCulture);
            }
        }

        internal static string AVFStyle_SolarAnalysisHourly200kwh {
            get {
                return ResourceManager.GetString("AVFStyle_SolarAnalysisHourly200kwh", resourceCulture);
            }
        }

        internal static string AVFStyle_SolarAnalysisHourly500kwh {
            get {
                return ResourceManager.GetString("AVFStyle_SolarAnalysisHourly500kwh", resourceCulture);
            }
        }

        internal static string AVFStyle_SolarAnalysisPVDefault {
            get {
                return ResourceManager.GetString("AVFStyle_SolarAnalysisPVDefault", resourceCulture);
            }
        }

        internal static string AVFStyle_SolarAnalysisPVEnergy {
            get {
                return ResourceManager.GetString("AVFStyle_SolarAnalysisPVEnergy", resourceCulture);
            }
        }

        internal static string AVFStyle_SolarAnalysisPVPayback {
            get {
                return ResourceManager.GetString("AVFStyle_SolarAnalysisPVPayback", resourceCulture);
            }
        }

        internal static string AVFStyleLEED2009Prefix {
            get {
                return ResourceManager.GetString("AVFStyleLEED2009Prefix", resourceCulture);
            }
        }

        internal static string AVFStyleLEEDv4Prefix {
            get {
                return ResourceManager.GetString("AVFStyleLEEDv4Prefix", resourceCulture);
            }
        }

        internal static string AVFStyleLightingAnalysisPrefix {
            get {
                return ResourceManager.GetString("AVFStyleLightingAnalysisPrefix", resourceCulture);
            }
        }

        internal static string AvgHour {
            get {
                return ResourceManager.GetString("AvgHour", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap BackgroundF2_CustomCol {
            get {
                object obj = ResourceManager.GetObject("BackgroundF2_CustomCol", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap BackgroundF2_CustomExp {
            get {
                object obj = ResourceManager.GetObject("BackgroundF2_CustomExp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap BackgroundF2_PVEnergyCol {
            get {
                object obj = ResourceManager.GetObject("BackgroundF2_PVEnergyCol", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap BackgroundF2_PVEnergyExp {
            get {
                object obj = ResourceManager.GetObject("BackgroundF2_PVEnergyExp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap BlackArrow {
            get {
                object obj = ResourceManager.GetObject("BlackArrow", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string BuildingEnergyOffsetLabel {
            get {
                return ResourceManager.GetString("BuildingEnergyOffsetLabel", resourceCulture);
            }
        }

        internal static string CalcError {
            get {
                return ResourceManager.GetString("CalcError", resourceCulture);
            }
        }

        internal static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }

        internal static string CantGetCalcPts {
            get {
                return ResourceManager.GetString("CantGetCalcPts", resourceCulture);
            }
        }

        internal static string ChangeSunSettingsInfo {
            get {
                return ResourceManager.GetString("ChangeSunSettingsInfo", resourceCulture);
            }
        }

        internal static string CreateAnalysisDisplayStyles {
            get {
                return ResourceManager.GetString("CreateAnalysisDisplayStyles", resourceCulture);
            }
        }

        internal static string CSVFilter {
            get {
                return ResourceManager.GetString("CSVFilter", resourceCulture);
            }
        }

        internal static string Cumulative {
            get {
                return ResourceManager.GetString("Cumulative", resourceCulture);
            }
        }

        internal static string CumulativeInsolationLabel {
            get {
                return ResourceManager.GetString("CumulativeInsolationLabel", resourceCulture);
            }
        }

        internal static string CustomAVFSchemaName {
            get {
                return ResourceManager.GetString("CustomAVFSchemaName", resourceCulture);
            }
        }

        internal static string DateFormatForSunriseToSunset {
            get {
                return ResourceManager.GetString("DateFormatForSunriseToSunset", resourceCulture);
            }
        }

        internal static string DateShortLabel {
            get {
                return ResourceManager.GetString("DateShortLabel", resourceCulture);
            }
        }

        internal static string DateTimeRangeLabel {
            get {
                return ResourceManager.GetString("DateTimeRangeLabel", resourceCulture);
            }
        }

        internal static string DateTimeRangeSunriseToSunset {
            get {
                return ResourceManager.GetString("DateTimeRangeSunriseToSunset", resourceCulture);
            }
        }

        internal static string DefaultImageFileName {
            get {
                return ResourceManager.GetString("DefaultImageFileName", resourceCulture);
            }
        }

        internal static string Detail {
            get {
                return ResourceManager.GetString("Detail", resourceCulture);
            }
        }

        internal static string Door {
            get {
                return ResourceManager.GetString("Door", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap DownArrow {
            get {
                object obj = ResourceManager.GetObject("DownArrow", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string EnergyOffsetLabel {
            get {
                return ResourceManager.GetString("EnergyOffsetLabel", resourceCulture);
            }
        }

        internal static string EnergySavings {
            get {
                return ResourceManager.GetString("EnergySavings", resourceCulture);
            }
        }

        internal static string EnumCalcCIECumulativeSky {
            get {
                return ResourceManager.GetString("EnumCalcCIECumulativeSky", resourceCulture);
            }
        }

        internal static string EnumCalcPerezCumulativeSky {
            get {
                return ResourceManager.GetString("EnumCalcPerezCumulativeSky", resourceCulture);
            }
        }

        internal static string EnumCalcPerezInsolation {
            get {
                return ResourceManager.GetString("EnumCalcPerezInsolation", resourceCulture);
            }
        }

        internal static string EnumCalcStillOption {
            get {
                return ResourceManager.GetString("EnumCalcStillOption", resourceCulture);
            }
        }

        internal static string EnumResolutionDPI_150 {
            get {
                return ResourceManager.GetString("EnumResolutionDPI_150", resourceCulture);
            }
        }

        internal static string EnumResolutionDPI_300 {
            get {
                return ResourceManager.GetString("EnumResolutionDPI_300", resourceCulture);
            }
        }

        internal static string EnumResolutionDPI_600 {
            get {
                return ResourceManager.GetString("EnumResolutionDPI_600", resourceCulture);
            }
        }

        internal static string EnumResolutionDPI_72 {
            get {
                return ResourceManager.GetString("EnumResolutionDPI_72", resourceCulture);
            }
        }

        internal static string EnumUnitsBTUperFt2 {
            get {
                return ResourceManager.GetString("EnumUnitsBTUperFt2", resourceCulture);
            }
        }

        internal static string EnumUnitsKWhperM2 {
            get {
                return ResourceManager.GetString("EnumUnitsKWhperM2", resourceCulture);
            }
        }

        internal static string EnumUnitsWhperM2 {
            get {
                return ResourceManager.GetString("EnumUnitsWhperM2", resourceCulture);
            }
        }

        internal static string ErrorMsgTrackBarDrawBackground {
            get {
                return ResourceManager.GetString("ErrorMsgTrackBarDrawBackground", resourceCulture);
            }
        }

        internal static string ExceptionMsgBadWeatherStationName {
            get {
                return ResourceManager.GetString("ExceptionMsgBadWeatherStationName", resourceCulture);
            }
        }

        internal static string ExceptionMsgComplexity {
            get {
                return ResourceManager.GetString("ExceptionMsgComplexity", resourceCulture);
            }
        }

        internal static string ExceptionMsgPrefix {
            get {
                return ResourceManager.GetString("ExceptionMsgPrefix", resourceCulture);
            }
        }

        internal static string ExceptionMsgTrackBarMaxMin {
            get {
                return ResourceManager.GetString("ExceptionMsgTrackBarMaxMin", resourceCulture);
            }
        }

        internal static string ExceptionMsgTrackBarMinMax {
            get {
                return ResourceManager.GetString("ExceptionMsgTrackBarMinMax", resourceCulture);
            }
        }

        internal static string ExceptionMsgTrackBarRange {
            get {
                return ResourceManager.GetString("ExceptionMsgTrackBarRange", resourceCulture);
            }
        }

        internal static string ExceptionMsgTrackBarSize {
            get {
                return ResourceManager.GetString("ExceptionMsgTrackBarSize", resourceCulture);
            }
        }

        internal static string ExceptionMsgTrackBarWheelPartitions {
            get {
                return ResourceManager.GetString("ExceptionMsgTrackBarWheelPartitions", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Export {
            get {
                object obj = ResourceManager.GetObject("Export", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string Export_CSV_Title_Analysis_Parent_Avg_Insolation {
            get {
                return ResourceManager.GetString("Export_CSV_Title_Analysis_Parent_Avg_Insolation", resourceCulture);
            }
        }

        internal static string Export_CSV_Title_Analysis_Parent_Object {
            get {
                return ResourceManager.GetString("Export_CSV_Title_Analysis_Parent_Object", resourceCulture);
            }
        }

        internal static string Export_CSV_Title_Analysis_Parent_Surface_Area {
            get {
                return ResourceManager.GetString("Export_CSV_Title_Analysis_Parent_Surface_Area", resourceCulture);
            }
        }

        internal static string Export_CSV_Title_Analysis_Surface {
            get {
                return ResourceManager.GetString("Export_CSV_Title_Analysis_Surface", resourceCulture);
            }
        }

        internal static string Export_CSV_Title_Analysis_Surface_Area {
            get {
                return ResourceManager.GetString("Export_CSV_Title_Analysis_Surface_Area", resourceCulture);
            }
        }

        internal static string Export_CSV_Title_Analysis_Surface_Avg_Insolation {
            get {
                return ResourceManager.GetString("Export_CSV_Title_Analysis_Surface_Avg_Insolation", resourceCulture);
            }
        }

        internal static string Export_CSV_Title_Analysis_Surface_Total_Insolation {
            get {
                return ResourceManager.GetString("Export_CSV_Title_Analysis_Surface_Total_Insolation", resourceCulture);
            }
        }

        internal static string Export_CSV_Title_Date {
            get {
                return ResourceManager.GetString("Export_CSV_Title_Date", resourceCulture);
            }
        }

        internal static string Export_CSV_Title_DateRange {
            get {
                return ResourceManager.GetString("Export_CSV_Title_DateRange", resourceCulture);
            }
        }

        internal static string Export_CSV_Title_Latitude {
            get {
                return ResourceManager.GetString("Export_CSV_Title_Latitude", resourceCulture);
            }
        }

        internal static string Export_CSV_Title_Longitude {
            get {
                return ResourceManager.GetString("Export_CSV_Title_Longitude", resourceCulture);
            }
        }

        internal static string Export_CSV_Title_Model {
            get {
                return ResourceManager.GetString("Export_CSV_Title_Model", resourceCulture);
            }
        }

        internal static string Export_CSV_Title_Normal_X {
            get {
                return ResourceManager.GetString("Export_CSV_Title_Normal_X", resourceCulture);
            }
        }

        internal static string Export_CSV_Title_Normal_Y {
            get {
                return ResourceManager.GetString("Export_CSV_Title_Normal_Y", resourceCulture);
            }
        }

        internal static string Export_CSV_Title_Normal_Z {
            get {
                return ResourceManager.GetString("Export_CSV_Title_Normal_Z", resourceCulture);
            }
        }

        internal static string Export_CSV_Title_Parent_Object_Category {
            get {
                return ResourceManager.GetString("Export_CSV_Title_Parent_Object_Category", resourceCulture);
            }
        }

        internal static string Export_CSV_Title_Parent_Object_ID {
            get {
                return ResourceManager.GetString("Export_CSV_Title_Parent_Object_ID", resourceCulture);
            }
        }

        internal static string Export_CSV_Title_Parent_Object_Type {
            get {
                return ResourceManager.GetString("Export_CSV_Title_Parent_Object_Type", resourceCulture);
            }
        }

        internal static string Export_CSV_Title_Parent_Surface {
            get {
                return ResourceManager.GetString("Export_CSV_Title_Parent_Surface", resourceCulture);
            }
        }

        internal static string Export_CSV_Title_Point_Index {
            get {
                return ResourceManager.GetString("Export_CSV_Title_Point_Index", resourceCulture);
            }
        }

        internal static string Export_CSV_Title_Point_Value {
            get {
                return ResourceManager.GetString("Export_CSV_Title_Point_Value", resourceCulture);
            }
        }

        internal static string Export_CSV_Title_Point_Y {
            get {
                return ResourceManager.GetString("Export_CSV_Title_Point_Y", resourceCulture);
            }
        }

        internal static string Export_CSV_Title_Point_Z {
            get {
                return ResourceManager.GetString("Export_CSV_Title_Point_Z", resourceCulture);
            }
        }

        internal static string Export_CSV_Title_Pont_X {
            get {
                return ResourceManager.GetString("Export_CSV_Title_Pont_X", resourceCulture);
            }
        }

        internal static string Export_CSV_Title_ProductName {
            get {
                return ResourceManager.GetString("Export_CSV_Title_ProductName", resourceCulture);
            }
        }

        internal static string Export_CSV_Title_Source {
            get {
                return ResourceManager.GetString("Export_CSV_Title_Source", resourceCulture);
            }
        }

        internal static string Export_CSV_Title_Study_Average_Insolation {
            get {
                return ResourceManager.GetString("Export_CSV_Title_Study_Average_Insolation", resourceCulture);
            }
        }

        internal static string Export_CSV_Title_Study_Surface_Area {
            get {
                return ResourceManager.GetString("Export_CSV_Title_Study_Surface_Area", resourceCulture);
            }
        }

        internal static string Export_CSV_Title_Study_Total_Insolation {
            get {
                return ResourceManager.GetString("Export_CSV_Title_Study_Total_Insolation", resourceCulture);
            }
        }

        internal static string Export_CSV_Title_Time {
            get {
                return ResourceManager.GetString("Export_CSV_Title_Time", resourceCulture);
            }
        }

        internal static string Export_CSV_Title_TimeRange {
            get {
                return ResourceManager.GetString("Export_CSV_Title_TimeRange", resourceCulture);
            }
        }

        internal static string Export_CSV_Title_Type {
            get {
                return ResourceManager.GetString("Export_CSV_Title_Type", resourceCulture);
            }
        }

        internal static string Export_CSV_Title_Unit {
            get {
                return ResourceManager.GetString("Export_CSV_Title_Unit", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap ExportDisabled {
            get {
                object obj = ResourceManager.GetObject("ExportDisabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string FeetSquared {
            get {
                return ResourceManager.GetString("FeetSquared", resourceCulture);
            }
        }

        internal static string FileDialog_Export_Title {
            get {
                return ResourceManager.GetString("FileDialog_Export_Title", resourceCulture);
            }
        }

        internal static string FinishMassSelection {
            get {
                return ResourceManager.GetString("FinishMassSelection", resourceCulture);
            }
        }

        internal static string FinishMassSelectionAndAnalyze {
            get {
                return ResourceManager.GetString("FinishMassSelectionAndAnalyze", resourceCulture);
            }
        }

        internal static string Foot {
            get {
                return ResourceManager.GetString("Foot", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap gear {
            get {
                object obj = ResourceManager.GetObject("gear", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap gears {
            get {
                object obj = ResourceManager.GetObject("gears", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string GetWeatherDataError {
            get {
                return ResourceManager.GetString("GetWeatherDataError", resourceCulture);
            }
        }

        internal static string HeightFormat {
            get {
                return ResourceManager.GetString("HeightFormat", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Help24x24 {
            get {
                object obj = ResourceManager.GetObject("Help24x24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string HelpLink {
            get {
                return ResourceManager.GetString("HelpLink", resourceCulture);
            }
        }

        internal static string ImagePrefix {
            get {
                return ResourceManager.GetString("ImagePrefix", resourceCulture);
            }
        }

        internal static string ImageSize {
            get {
                return ResourceManager.GetString("ImageSize", resourceCulture);
            }
        }

        internal static string ImageTooLarge {
            get {
                return ResourceManager.GetString("ImageTooLarge", resourceCulture);
            }
        }

        internal static string InactiveInView {
            get {
                return ResourceManager.GetString("InactiveInView", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap InfoButton {
            get {
                object obj = ResourceManager.GetObject("InfoButton", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string Information {
            get {
                return ResourceManager.GetString("Information", resourceCulture);
            }
        }

        internal static string Insolation {
            get {
                return ResourceManager.GetString("Insolation", resourceCulture);
            }
        }

        internal static System.Drawing.Icon InsolationAnalysis {
            get {
                object obj = ResourceManager.GetObject("InsolationAnalysis", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static string InsolationOnSelectedSurfacesLabel {
            get {
                return ResourceManager.GetString("InsolationOnSelectedSurfacesLabel", resourceCulture);
            }
        }

        internal static string InvalidState {
            get {
                return ResourceManager.GetString("InvalidState", resourceCulture);
            }
        }

        internal static string KiloWattsPerFootSqPerYearLabel {
            get {
                return ResourceManager.GetString("KiloWattsPerFootSqPerYearLabel", resourceCulture);
            }
        }

        internal static string KilowattsPerMeterSquarePerYearLabel {
            get {
                return ResourceManager.GetString("KilowattsPerMeterSquarePerYearLabel", resourceCulture);
            }
        }

        internal static string KiloWattsPerYearLabel {
            get {
                return ResourceManager.GetString("KiloWattsPerYearLabel", resourceCulture);
            }
        }

        internal static string LegendDescriptionSingleMulti {
            get {
                return ResourceManager.GetString("LegendDescriptionSingleMulti", resourceCulture);
            }
        }

        internal static string LegendDescriptionStill {
            get {
                return ResourceManager.GetString("LegendDescriptionStill", resourceCulture);
            }
        }

        internal static string LightingStudiesInfo {
            get {
                return ResourceManager.GetString("LightingStudiesInfo", resourceCulture);
            }
        }

        internal static string Mass {
            get {
                return ResourceManager.GetString("Mass", resourceCulture);
            }
        }

        internal static string MassDetail {
            get {
                return ResourceManager.GetString("MassDetail", resourceCulture);
            }
        }

        internal static string MassSurfacesNotVisible {
            get {
                return ResourceManager.GetString("MassSurfacesNotVisible", resourceCulture);
            }
        }

        internal static string Meter {
            get {
                return ResourceManager.GetString("Meter", resourceCulture);
            }
        }

        internal static string MetersSquared {
            get {
                return ResourceManager.GetString("MetersSquared", resourceCulture);
            }
        }

        internal static string MismatchedDataTransferProtocol {
            get {
                return ResourceManager.GetString("MismatchedDataTransferProtocol", resourceCulture);
            }
        }

        internal static string MSG_Cannot_Close_CSV {
            get {
                return ResourceManager.GetString("MSG_Cannot_Close_CSV", resourceCulture);
            }
        }

        internal static string MSG_Cannot_Create_CSV {
            get {
                return ResourceManager.GetString("MSG_Cannot_Create_CSV", resourceCulture);
            }
        }

        internal static string MSG_Cannot_Export_CSV {
            get {
                return ResourceManager.GetString("MSG_Cannot_Export_CSV", resourceCulture);
            }
        }

        internal static string MSG_NonConformingMode {
            get {
                return ResourceManager.GetString("MSG_NonConformingMode", resourceCulture);
            }
        }

        internal static string MSG_Please_Specify_A_Valid_File_location {
            get {
                return ResourceManager.GetString("MSG_Please_Specify_A_Valid_File_location", resourceCulture);
            }
        }

        internal static string NameDuplicate {
            get {
                return ResourceManager.GetString("NameDuplicate", resourceCulture);
            }
        }

        internal static string NameNotUnique {
            get {
                return ResourceManager.GetString("NameNotUnique", resourceCulture);
            }
        }

        internal static string NoPointsMeetPaybackFilterMessage {
            get {
                return ResourceManager.GetString("NoPointsMeetPaybackFilterMessage", resourceCulture);
            }
        }

        internal static string OpenSunSettinngsPrompt {
            get {
                return ResourceManager.GetString("OpenSunSettinngsPrompt", resourceCulture);
            }
        }

        internal static string PanelCoverageDetailLabel {
            get {
                return ResourceManager.GetString("PanelCoverageDetailLabel", resourceCulture);
            }
        }

        internal static string PanelType16Percent {
            get {
                return ResourceManager.GetString("PanelType16Percent", resourceCulture);
            }
        }

        internal static string PanelType18_6Percent {
            get {
                return ResourceManager.GetString("PanelType18_6Percent", resourceCulture);
            }
        }

        internal static string PanelType20_4Percent {
            get {
                return ResourceManager.GetString("PanelType20_4Percent", resourceCulture);
            }
        }

        internal static string PaybackAVFType {
            get {
                return ResourceManager.GetString("PaybackAVFType", resourceCulture);
            }
        }

        internal static string PaybackLimit {
            get {
                return ResourceManager.GetString("PaybackLimit", resourceCulture);
            }
        }

        internal static string PeakHour {
            get {
                return ResourceManager.GetString("PeakHour", resourceCulture);
            }
        }

        internal static string PeakInsolationLabel {
            get {
                return ResourceManager.GetString("PeakInsolationLabel", resourceCulture);
            }
        }

        internal static string Percentage {
            get {
                return ResourceManager.GetString("Percentage", resourceCulture);
            }
        }

        internal static string PerYear {
            get {
                return ResourceManager.GetString("PerYear", resourceCulture);
            }
        }

        internal static string PlugInExpiredMessage {
            get {
                return ResourceManager.GetString("PlugInExpiredMessage", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap Preview_Custom {
            get {
                object obj = ResourceManager.GetObject("Preview_Custom", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string PreviousSelection {
            get {
                return ResourceManager.GetString("PreviousSelection", resourceCulture);
            }
        }

        internal static string PVAVFSchemaName {
            get {
                return ResourceManager.GetString("PVAVFSchemaName", resourceCulture);
            }
        }

        internal static string PVEnergyAVFType {
            get {
                return ResourceManager.GetString("PVEnergyAVFType", resourceCulture);
            }
        }

        internal static string PVEnergyProductionLabel {
            get {
                return ResourceManager.GetString("PVEnergyProductionLabel", resourceCulture);
            }
        }

        internal static string PVPanelAreaLabel {
            get {
                return ResourceManager.GetString("PVPanelAreaLabel", resourceCulture);
            }
        }

        internal static string Query {
            get {
                return ResourceManager.GetString("Query", resourceCulture);
            }
        }

        internal static string QueryAnalysisStopping {
            get {
                return ResourceManager.GetString("QueryAnalysisStopping", resourceCulture);
            }
        }

        internal static string QueryAnalysisStoppingLink1 {
            get {
                return ResourceManager.GetString("QueryAnalysisStoppingLink1", resourceCulture);
            }
        }

        internal static string QueryAnalysisStoppingLink2 {
            get {
                return ResourceManager.GetString("QueryAnalysisStoppingLink2", resourceCulture);
            }
        }

        internal static string QueryAnalyzeSelected {
            get {
                return ResourceManager.GetString("QueryAnalyzeSelected", resourceCulture);
            }
        }

        internal static string QueryAnalyzeSelectedDetails {
            get {
                return ResourceManager.GetString("QueryAnalyzeSelectedDetails", resourceCulture);
            }
        }

        internal static string QueryLargeNumberOfFaces {
            get {
                return ResourceManager.GetString("QueryLargeNumberOfFaces", resourceCulture);
            }
        }

        internal static string QueryNo {
            get {
                return ResourceManager.GetString("QueryNo", resourceCulture);
            }
        }

        internal static string QueryNothingSelected {
            get {
                return ResourceManager.GetString("QueryNothingSelected", resourceCulture);
            }
        }

        internal static string QueryNothingSelectedAnalyzeAll {
            get {
                return ResourceManager.GetString("QueryNothingSelectedAnalyzeAll", resourceCulture);
            }
        }

        internal static string QueryNothingSelectedClose {
            get {
                return ResourceManager.GetString("QueryNothingSelectedClose", resourceCulture);
            }
        }

        internal static string QueryNothingSelectedSelectAll {
            get {
                return ResourceManager.GetString("QueryNothingSelectedSelectAll", resourceCulture);
            }
        }

        internal static string QueryNothingSelectedSelectFaces {
            get {
                return ResourceManager.GetString("QueryNothingSelectedSelectFaces", resourceCulture);
            }
        }

        internal static string QueryNothingSelectedSelectFacesFinish {
            get {
                return ResourceManager.GetString("QueryNothingSelectedSelectFacesFinish", resourceCulture);
            }
        }

        internal static string QuerySomethingSelected {
            get {
                return ResourceManager.GetString("QuerySomethingSelected", resourceCulture);
            }
        }

        internal static string QuerySunSettingInvalid {
            get {
                return ResourceManager.GetString("QuerySunSettingInvalid", resourceCulture);
            }
        }

        internal static string QuerySunSettingLink1 {
            get {
                return ResourceManager.GetString("QuerySunSettingLink1", resourceCulture);
            }
        }

        internal static string QuerySunSettingLink2 {
            get {
                return ResourceManager.GetString("QuerySunSettingLink2", resourceCulture);
            }
        }

        internal static string QueryViewStyle {
            get {
                return ResourceManager.GetString("QueryViewStyle", resourceCulture);
            }
        }

        internal static string QueryViewStyleConsistentColorsLink1 {
            get {
                return ResourceManager.GetString("QueryViewStyleConsistentColorsLink1", resourceCulture);
            }
        }

        internal static string QueryYes {
            get {
                return ResourceManager.GetString("QueryYes", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap ResulsSetings {
            get {
                object obj = ResourceManager.GetObject("ResulsSetings", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string RibbonButtonName {
            get {
                return ResourceManager.GetString("RibbonButtonName", resourceCulture);
            }
        }

        internal static string RibbonButtonText {
            get {
                return ResourceManager.GetString("RibbonButtonText", resourceCulture);
            }
        }

        internal static string RibbonLongDescription {
            get {
                return ResourceManager.GetString("RibbonLongDescription", resourceCulture);
            }
        }

        internal static string RibbonPanel {
            get {
                return ResourceManager.GetString("RibbonPanel", resourceCulture);
            }
        }

        internal static string RibbonTooltip {
            get {
                return ResourceManager.GetString("RibbonTooltip", resourceCulture);
            }
        }

        internal static string Roof {
            get {
                return ResourceManager.GetString("Roof", resourceCulture);
            }
        }

        internal static string RoofSurfacesIfNoDetailedGeom {
            get {
                return ResourceManager.GetString("RoofSurfacesIfNoDetailedGeom", resourceCulture);
            }
        }

        internal static string RoundedPercentage {
            get {
                return ResourceManager.GetString("RoundedPercentage", resourceCulture);
            }
        }

        internal static string SelectedInSunSettingsLabel {
            get {
                return ResourceManager.GetString("SelectedInSunSettingsLabel", resourceCulture);
            }
        }

        internal static string SelectedLabel {
            get {
                return ResourceManager.GetString("SelectedLabel", resourceCulture);
            }
        }

        internal static string SelectionError {
            get {
                return ResourceManager.GetString("SelectionError", resourceCulture);
            }
        }

        internal static string SelectionErrorMessage {
            get {
                return ResourceManager.GetString("SelectionErrorMessage", resourceCulture);
            }
        }

        internal static string SelectionInstructions {
            get {
                return ResourceManager.GetString("SelectionInstructions", resourceCulture);
            }
        }

        internal static string SelectSurfacesMessageOnAnalysis {
            get {
                return ResourceManager.GetString("SelectSurfacesMessageOnAnalysis", resourceCulture);
            }
        }

        internal static string ServerNotReachable {
            get {
                return ResourceManager.GetString("ServerNotReachable", resourceCulture);
            }
        }

        internal static string ServerResultsIncorrect {
            get {
                return ResourceManager.GetString("ServerResultsIncorrect", resourceCulture);
            }
        }

        internal static string SpecifyFile {
            get {
                return ResourceManager.GetString("SpecifyFile", resourceCulture);
            }
        }

        internal static string StartMassSelection {
            get {
                return ResourceManager.GetString("StartMassSelection", resourceCulture);
            }
        }

        internal static string StatusPrompt {
            get {
                return ResourceManager.GetString("StatusPrompt", resourceCulture);
            }
        }

        internal static string StudySettingsLabel {
            get {
                return ResourceManager.GetString("StudySettingsLabel", resourceCulture);
            }
        }

        internal static string StyleNone {
            get {
                return ResourceManager.GetString("StyleNone", resourceCulture);
            }
        }

        internal static string Sunrise {
            get {
                return ResourceManager.GetString("Sunrise", resourceCulture);
            }
        }

        internal static string Sunset {
            get {
                return ResourceManager.GetString("Sunset", resourceCulture);
            }
        }

        internal static string SurfaceSelection_AllMassFaces {
            get {
                return ResourceManager.GetString("SurfaceSelection_AllMassFaces", resourceCulture);
            }
        }

        internal static string SurfaceSelection_RoofExterior {
            get {
                return ResourceManager.GetString("SurfaceSelection_RoofExterior", resourceCulture);
            }
        }

        internal static string SurfaceSelection_UserDefined {
            get {
                return ResourceManager.GetString("SurfaceSelection_UserDefined", resourceCulture);
            }
        }

        internal static string SwitchViewsForAnalysis {
            get {
                return ResourceManager.GetString("SwitchViewsForAnalysis", resourceCulture);
            }
        }

        internal static string TaskWeaStnFarAwayMainInstruction {
            get {
                return ResourceManager.GetString("TaskWeaStnFarAwayMainInstruction", resourceCulture);
            }
        }

        internal static string TaskWeaStnFarAwayOption1 {
            get {
                return ResourceManager.GetString("TaskWeaStnFarAwayOption1", resourceCulture);
            }
        }

        internal static string TaskWeaStnFarAwayOption2 {
            get {
                return ResourceManager.GetString("TaskWeaStnFarAwayOption2", resourceCulture);
            }
        }

        internal static string TaskWeaStnFarAwayTitle {
            get {
                return ResourceManager.GetString("TaskWeaStnFarAwayTitle", resourceCulture);
            }
        }

        internal static string TaskZeroHourMainContent {
            get {
                return ResourceManager.GetString("TaskZeroHourMainContent", resourceCulture);
            }
        }

        internal static string TaskZeroHourMainInstruction {
            get {
                return ResourceManager.GetString("TaskZeroHourMainInstruction", resourceCulture);
            }
        }

        internal static string TaskZeroHourOption1 {
            get {
                return ResourceManager.GetString("TaskZeroHourOption1", resourceCulture);
            }
        }

        internal static string TaskZeroHourTitle {
            get {
                return ResourceManager.GetString("TaskZeroHourTitle", resourceCulture);
            }
        }

        internal static string TimeEstimate {
            get {
                return ResourceManager.GetString("TimeEstimate", resourceCulture);
            }
        }

        internal static string TimeEstimate2 {
            get {
                return ResourceManager.GetString("TimeEstimate2", resourceCulture);
            }
        }

        internal static string TimeShortLabel {
            get {
                return ResourceManager.GetString("TimeShortLabel", resourceCulture);
            }
        }

        internal static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }

        internal static string TooltipBuildingEnergy {
            get {
                return ResourceManager.GetString("TooltipBuildingEnergy", resourceCulture);
            }
        }

        internal static string TooltipCoverage {
            get {
                return ResourceManager.GetString("TooltipCoverage", resourceCulture);
            }
        }

        internal static string TooltipEnergyCost {
            get {
                return ResourceManager.GetString("TooltipEnergyCost", resourceCulture);
            }
        }

        internal static string TooltipEscalation {
            get {
                return ResourceManager.GetString("TooltipEscalation", resourceCulture);
            }
        }

        internal static string TooltipExport {
            get {
                return ResourceManager.GetString("TooltipExport", resourceCulture);
            }
        }

        internal static string TooltipHelp {
            get {
                return ResourceManager.GetString("TooltipHelp", resourceCulture);
            }
        }

        internal static string ToolTipLocation {
            get {
                return ResourceManager.GetString("ToolTipLocation", resourceCulture);
            }
        }

        internal static string TooltipPaybackFilter {
            get {
                return ResourceManager.GetString("TooltipPaybackFilter", resourceCulture);
            }
        }

        internal static string TooltipPVBuildingEnergy {
            get {
                return ResourceManager.GetString("TooltipPVBuildingEnergy", resourceCulture);
            }
        }

        internal static string TooltipPVEnergyProduction {
            get {
                return ResourceManager.GetString("TooltipPVEnergyProduction", resourceCulture);
            }
        }

        internal static string TooltipPVEnergySavings {
            get {
                return ResourceManager.GetString("TooltipPVEnergySavings", resourceCulture);
            }
        }

        internal static string TooltipPVSummaryInfo {
            get {
                return ResourceManager.GetString("TooltipPVSummaryInfo", resourceCulture);
            }
        }

        internal static string TooltipPVSystemPayback {
            get {
                return ResourceManager.GetString("TooltipPVSystemPayback", resourceCulture);
            }
        }

        internal static string TooltipSettings {
            get {
                return ResourceManager.GetString("TooltipSettings", resourceCulture);
            }
        }

        internal static string TransactionBindParameters {
            get {
                return ResourceManager.GetString("TransactionBindParameters", resourceCulture);
            }
        }

        internal static string TransactionChangeData {
            get {
                return ResourceManager.GetString("TransactionChangeData", resourceCulture);
            }
        }

        internal static string TransactionChangeSunSettings {
            get {
                return ResourceManager.GetString("TransactionChangeSunSettings", resourceCulture);
            }
        }

        internal static string TransactionChangeUnit {
            get {
                return ResourceManager.GetString("TransactionChangeUnit", resourceCulture);
            }
        }

        internal static string TransactionDisplayResults {
            get {
                return ResourceManager.GetString("TransactionDisplayResults", resourceCulture);
            }
        }

        internal static string TransactionGeneric {
            get {
                return ResourceManager.GetString("TransactionGeneric", resourceCulture);
            }
        }

        internal static string TransactionInitializeDisplay {
            get {
                return ResourceManager.GetString("TransactionInitializeDisplay", resourceCulture);
            }
        }

        internal static string TransactionUpdateDisplay {
            get {
                return ResourceManager.GetString("TransactionUpdateDisplay", resourceCulture);
            }
        }

        internal static string TurnOnMasses {
            get {
                return ResourceManager.GetString("TurnOnMasses", resourceCulture);
            }
        }

        internal static string UnexpectedResponse {
            get {
                return ResourceManager.GetString("UnexpectedResponse", resourceCulture);
            }
        }

        internal static string UnitsKWH {
            get {
                return ResourceManager.GetString("UnitsKWH", resourceCulture);
            }
        }

        internal static string UnknownSpacingForDistanceWithUnits {
            get {
                return ResourceManager.GetString("UnknownSpacingForDistanceWithUnits", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap UpArrow {
            get {
                object obj = ResourceManager.GetObject("UpArrow", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static string ViewNotValid2DView {
            get {
                return ResourceManager.GetString("ViewNotValid2DView", resourceCulture);
            }
        }

        internal static string ViewNotValidPerspectiveView {
            get {
                return ResourceManager.GetString("ViewNotValidPerspectiveView", resourceCulture);
            }
        }

        internal static string ViewNotValidFamilyEditor {
            get {
                return ResourceManager.GetString("ViewNotValidFamilyEditor", resourceCulture);
            }
        }

        internal static string ViewNotValidNoMass {
            get {
                return ResourceManager.GetString("ViewNotValidNoMass", resourceCulture);
            }
        }

        internal static string VisualStyleConsistentColors {
            get {
                return ResourceManager.GetString("VisualStyleConsistentColors", resourceCulture);
            }
        }

        internal static string VisualStyleWireframe {
            get {
                return ResourceManager.GetString("VisualStyleWireframe", resourceCulture);
            }
        }

        internal static string WeaFilter {
            get {
                return ResourceManager.GetString("WeaFilter", resourceCulture);
            }
        }

        internal static string WeatherDataString {
            get {
                return ResourceManager.GetString("WeatherDataString", resourceCulture);
            }
        }

        internal static string WeatherFileNotFound {
            get {
                return ResourceManager.GetString("WeatherFileNotFound", resourceCulture);
            }
        }

        internal static string WidthFormat {
            get {
                return ResourceManager.GetString("WidthFormat", resourceCulture);
            }
        }

        internal static string Window {
            get {
                return ResourceManager.GetString("Window", resourceCulture);
            }
        }

        internal static string Years {
            get {
                return ResourceManager.GetString("Years", resourceCulture);
            }
        }

        internal static string YearsToPaybackSystemCostsLabel {
            get {
                return ResourceManager.GetString("YearsToPaybackSystemCostsLabel", resourceCulture);
            }
        }
    }
}
