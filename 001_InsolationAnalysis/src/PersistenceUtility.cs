using Autodesk.Revit.DB;

namespace InsolationAnalysis
{
    public static class PersistenceUtility
    {
        /// <summary>
        /// Writes the setting into the view through the PersistCalculationSettingToView external
        /// event, since the view can only be changed in an API context.
        /// </summary>
        public static void PersistCalculationSettingToView(CalculationSetting setting, View view)
        {
            InsolationAnalysisModel model = Singleton<InsolationAnalysisModel>.GetInstance();
            model.ExternalEventMgr.Raise(ExternalEventTaskType.PersistCalculationSettingToView, setting, view);
        }
    }
}
