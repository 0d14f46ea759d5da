using System;
using System.IO;
using System.Xml.Serialization;
using Autodesk.Ecotect.EcotectAPI;

namespace InsolationAnalysis
{
    /// <summary>
    /// The settings of one solar study. It is kept per view in the memory model and persisted into
    /// the view as XML.
    /// </summary>
    public class CalculationSetting
    {
        /// <summary>
        /// The range of the analysis grid complexity; 1 gives the widest point spacing, 100 the
        /// finest.
        /// </summary>
        public static int MinComplexity = 1;
        public static int MaxComplexity = 100;
        /// <summary>
        /// The time step of the solar calculation, in hours.
        /// </summary>
        public static float TimeIncrement = 1.0f;
        /// <summary>
        /// The path of the last CSV export.
        /// </summary>
        public static string m_AutoExportLocationString = "";

        public CalculationSetting()
        {
            AnalysisType = EAnalysisType.Insolation;
            SurfaceSelection = ESurfaceSelection.Mass;
            Complexity = 50;
            ResultAccumulator = EnumResultAccumulator.CUMULATIVE;
            ResultUnits = EnumResultUnits.kWhPerSquareMeter;
            EnumCalculationMethod = Properties.User.Default.SmartFastCalc ? EnumCalculationMethod.METHOD_PROXY : EnumCalculationMethod.METHOD_RAYCAST;
            EnumResolution = EnumResolution.Screen;
            PanelType = Properties.Resources.PanelType16Percent;
            Coverage = 100;
            PaybackLimit = 50;
            EnergyCost = 0.15;
            Escalation = 0;
            BuildingAreaSelection = EBuildingArea.UserEntered;
            BuildingArea = 0;
            BuildingEnergySelection = EBuildingEnergy.EUI;
            BuildingEnergy = 0;
            AnalysisPeriod = EAnalysisPeriod.FromSunSettings;
            // A whole year, sunrise to sunset; used when the view has no sun settings.
            StartDate = new DateTime(DateTime.Today.Year, 1, 1);
            EndDate = new DateTime(DateTime.Today.Year, 12, 31);
            StartTime = StartDate;
            EndTime = StartDate.AddHours(23);
            FloatStartTime = 0.0f;
            FloatEndTime = 23.9f;
            WeatherDataFilePath = "";
            AutoUpdateResults = false;
            AutoExportResults = false;
        }

        public EAnalysisType AnalysisType { get; set; }
        public ESurfaceSelection SurfaceSelection { get; set; }
        public int Complexity { get; set; }
        public EnumResultAccumulator ResultAccumulator { get; set; }
        public EnumResultUnits ResultUnits { get; set; }
        public EnumCalculationMethod EnumCalculationMethod { get; set; }
        public EnumResolution EnumResolution { get; set; }
        public string PanelType { get; set; }
        public int Coverage { get; set; }
        public int PaybackLimit { get; set; }
        public double EnergyCost { get; set; }
        public double Escalation { get; set; }
        public EBuildingArea BuildingAreaSelection { get; set; }
        public double BuildingArea { get; set; }
        public EBuildingEnergy BuildingEnergySelection { get; set; }
        public double BuildingEnergy { get; set; }
        public EAnalysisPeriod AnalysisPeriod { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public float FloatStartTime { get; set; }
        public float FloatEndTime { get; set; }
        /// <summary>
        /// The weather file, relative to the folder above the add-in's folder.
        /// </summary>
        public string WeatherDataFilePath { get; set; }
        public bool AutoUpdateResults { get; set; }
        public bool AutoExportResults { get; set; }

        public static string PersistToXMLString(CalculationSetting setting)
        {
            using (StringWriter writer = new StringWriter())
            {
                new XmlSerializer(typeof(CalculationSetting)).Serialize(writer, setting);
                return writer.ToString();
            }
        }

        /// <summary>
        /// Null for a null, empty or unreadable string, so the caller creates a default.
        /// </summary>
        public static CalculationSetting ParseFromXMLString(string xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                return null;
            }
            try
            {
                using (StringReader reader = new StringReader(xml))
                {
                    return new XmlSerializer(typeof(CalculationSetting)).Deserialize(reader) as CalculationSetting;
                }
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }
    }
}
