namespace InsolationAnalysis
{
    /// <summary>
    /// PV Panel class.
    /// </summary>
    public class PVPanel
    {
        public PVPanel(string name, double percEff, double area, double cost)
        {
            m_Name = name;
            m_PercentEfficiency = percEff;
            m_Area = area;
            m_CostPerWatt = cost;
        }

        public string Name { get { return m_Name; } }

        // percent efficiency
        public double PercentEfficiency { get { return m_PercentEfficiency; } }

        // Area
        public double Area { get { return m_Area; } }

        // Cost per watt
        public double CostPerWatt { get { return m_CostPerWatt; } }

        // Installation cost when installed
        public double InstalledCostPerWatt { get { return m_CostPerWatt + InstallationCostPerWatt; } }

        // Panel cost when installed by square meter
        public double PanelCostPerSquareMeter { get { return m_PercentEfficiency * m_CostPerWatt * 1000; } }

        // Panel cost when installed by panel
        public double PanelCostPerPanel { get { return m_Area * PanelCostPerSquareMeter; } }

        // Installed cost when installed by square meter
        public double InstalledCostPerSquareMeter
        {
            // Uses only the installation rate, not the panel price: 0.15 × 2.10 × 1000 = 315 per
            // m².
            get { return m_PercentEfficiency * InstallationCostPerWatt * 1000; }
        }

        // Installed cost when installed by panel
        public double InstalledCostPerAreaSquareMeter
        {
            // Panel price plus installation: 2.90 × 0.15 × 1000 = 435 per m².
            get { return InstalledCostPerWatt * m_PercentEfficiency * 1000; }
        }

        public double InstalledCostPerPanel { get { return InstalledCostPerAreaSquareMeter * m_Area; } }

        // Fields
        private string m_Name;
        /// <summary>
        /// Used as a fraction by the cost formulas, so 15 percent must be stored as 0.15.
        /// </summary>
        private double m_PercentEfficiency = 0;
        private double m_Area;
        private double m_CostPerWatt;
        private const double InstallationCostPerWatt = 2.10;
    }

    /// <summary>
    /// An encapsulation of all information needed for insolation analysis. It is similar to ApexSurfaceAnalysis.
    /// </summary>
    public class SolarAnalysisSettings
    {
        public SolarAnalysisSettings(EAnalysisType analysisType, ESurfaceSelection surfaceSelection)
        {
            AnalysisType = analysisType;
            SurfaceSelection = surfaceSelection;
        }

        public EAnalysisType AnalysisType { get; internal set; }

        public ESurfaceSelection SurfaceSelection { get; internal set; }

        public CalculationSetting ConvertToCalculationSetting()
        {
            CalculationSetting calculationSetting = new CalculationSetting();
            calculationSetting.AnalysisType = AnalysisType;
            calculationSetting.SurfaceSelection = SurfaceSelection;
            return calculationSetting;
        }
    }
}
