/*
 * Reacts to a change of the user setting that chooses the solar calculation method. It picks the
 * method from that setting and stores it in the calculation setting of the active view's memory
 * model. It asks the model to update analysis results only when the stored method actually
 * changed. A missing view, memory model or setting ends it without changes.
 */
using System.Windows.Forms;
using System.Resources;
using InsolationAnalysis.Properties;

using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI;

using Autodesk.Ecotect.EcotectAPI;



namespace InsolationAnalysis
{
    /// <summary>
    /// Class responsible for change SolarCalculationMethod settings.
    /// </summary>
    public class ExternalEventChangeSolarCalculationMethod : DualModeEventHandler
    {
        /// <summary>
        /// Gets the name of the external event handler.
        /// </summary>
        public override string GetName()
        {
            return "SolarRadiation_ChangeSolarCalculationMethod";
        }

        /// <summary>
        /// The Execute method.
        /// </summary>
        public override void Execute(Autodesk.Revit.ApplicationServices.Application app)
        {
            InsolationAnalysisModel model = InsolationAnalysisModel.GetInstance();

            if (app == null)
                return;
            // The view comes from the active document, not from queued parameters, so the event
            // acts on whichever view is active when it runs.
            Autodesk.Revit.DB.View currentView = ExtComCall.ActiveDocument.ActiveView;
            if (!ViewUtility.IsViewValid(currentView))
                return;

            UIMemoryModel memoryModel = model.UIMemoryModelMgr.GetMemoryModelForView(currentView);
            if (memoryModel == null)
                return;
            CalculationSetting setting = memoryModel.CalcSetting;
            if (setting == null)
                return;

            bool hasResultsToUpdate = false;
            EnumCalculationMethod _method;
            // SmartFastCalc on selects NGSiliconWithLimits and off selects NGSilicon. For example,
            // a setting holding NGSilicon with SmartFastCalc on counts as a change.
            if (InsolationAnalysis.Properties.User.Default.SmartFastCalc) 
                _method = EnumCalculationMethod.NGSiliconWithLimits;
            else
                _method = EnumCalculationMethod.NGSilicon;
            if (setting.EnumCalculationMethod != _method)
            {
                hasResultsToUpdate = true; // if we changed the calculation method, we need update the result.
            }
            // The flag is computed before this assignment, because afterwards the comparison would
            // always be equal.
            setting.EnumCalculationMethod = _method;

            if (hasResultsToUpdate)
                model.UpdateAnalysisResultsIfRequired(currentView,false);

        }
    }
}
