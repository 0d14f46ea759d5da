namespace InsolationAnalysis
{
    /// <summary>
    /// The values are the indexes of the analysis type combo (0 Insolation, 1 PV energy
    /// production). General and Custom are other names for Insolation, PV for PV energy
    /// production.
    /// </summary>
    public enum EAnalysisType
    {
        Insolation = 0,
        PVEnergyProduction = 1,
        General = Insolation,
        Custom = Insolation,
        PV = PVEnergyProduction
    }

    /// <summary>
    /// The values are the indexes of the surface set combo. Any is only a query filter and is
    /// never stored in a calculation setting.
    /// </summary>
    public enum ESurfaceSelection
    {
        User = 0,
        RoofExterior = 1,
        Mass = 2,
        Any = 3
    }

    /// <summary>
    /// INIT and Calculating are other names for InProgress, the state of a running analysis.
    /// </summary>
    public enum EnumAnalysisStatus
    {
        Stopped,
        InProgress,
        Paused,
        Completed,
        INIT = InProgress,
        Calculating = InProgress
    }

    public enum EAnalysisPeriod
    {
        FullAnnual,
        FromSunSettings
    }

    public enum EBuildingArea
    {
        UserEntered
    }

    /// <summary>
    /// The values are the indexes of the building energy combo.
    /// </summary>
    public enum EBuildingEnergy
    {
        TOTALENERGY = 0,
        EUI = 1
    }

    /// <summary>
    /// The result of ExtComCall.AnalyzeView.
    /// </summary>
    public enum SolarAnalysisCalculationStatus
    {
        Success,
        InvalidView,
        UnavailableWeatherData,
        InvalidGeometryFaceSelection
    }

    /// <summary>
    /// The display units of the results, in the order of DisplayEnumUtility.GetUnitEnumStrings()
    /// and of the result schema's units. The energy units come before Percent; index 2 is the
    /// imperial unit.
    /// </summary>
    public enum EnumResultUnits
    {
        kWhPerSquareMeter = 0,
        WATTHOUR = 1,
        BTUPerSquareFoot = 2,
        Percent = 3
    }

    /// <summary>
    /// The PV measurements in the order the values of a point are written: insolation, PV energy,
    /// payback.
    /// </summary>
    public enum EnumPVResultAccumulator
    {
        Insolation = 0,
        PVEnergy = 1,
        SalesValue = 2
    }

    /// <summary>
    /// Currency is the unit PV adds after the EnumResultUnits units (shown as years).
    /// </summary>
    public enum EnumPVResultUnits
    {
        Currency = (int)EnumResultUnits.Percent + 1
    }

    public enum EnumResolution
    {
        Screen
    }

    public enum StudyType
    {
        Analysis
    }

    /// <summary>
    /// Whether the add-in can analyse a view, or why not.
    /// </summary>
    public enum EnumViewSupported
    {
        Valid,
        FamilyDocument,
        Not3D,
        Template,
        Perspective
    }
}
