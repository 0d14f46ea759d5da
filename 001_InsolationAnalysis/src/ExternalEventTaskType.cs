namespace InsolationAnalysis
{
    /// <summary>
    /// The tasks ExternalEventMgr can raise; each one has its own external event and handler.
    /// The values are only dictionary keys.
    /// </summary>
    public enum ExternalEventTaskType
    {
        Analyze,
        ChangeData,
        ChangeUnit,
        InitializeDisplay,
        MassDynamicUpdate,
        PersistCalculationSettingToView,
        SaveCalculationSettingToLastSupportedView,
        ResetSpatialFieldManager,
        CheckToSaveImageToProject,
        SaveImageToProject,
        SelectAllMassFaces,
        SelectSurfacesToAnalyze,
        SetDefaultDisplayStyle,
        SelectDisplayStyle,
        CheckAndInvokeAnalysis,
        SetElementAsParam,
        SetFaceMap,
        ShowSunSettingDialog,
        ChangeSolarCalculationMethod,
        ExportResultsToCSV,
        UpdateDisplay,
        UpdateInsolationDialog,
        UpdateAnalysisResultsIfRequired,
        LegendShowHide,
        HideDialog,
        SelectSurfaces,
        SelectRoofSurfaces,
        CheckAndChangeSunSettings,
        UserSettingChanged,
        InvokeStudySettings
    }
}
