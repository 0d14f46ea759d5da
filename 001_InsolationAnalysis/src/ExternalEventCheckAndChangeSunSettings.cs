using System.Windows.Forms;
using System.Resources;
using InsolationAnalysis.Properties;

using Autodesk.Revit.ApplicationServices;

using Autodesk.Ecotect.EcotectAPI;


namespace InsolationAnalysis
{
    /// <summary>
    /// Class responsible for checking SunSettings and reset solar calculation for an irradiation analysis.
    /// </summary>
    public class ExternalEventCheckAndChangeSunSettings : DualModeEventHandler
    {
        /// <summary>
        /// Gets the name of the external event handler.
        /// </summary>
        public override string GetName()
        {
            // This name is specific to the sun settings check handler.
            return "SolarRadiation_CheckAndChangeSunSettings";
        }

        /// <summary>
        /// The Execute method.
        /// </summary>
        public override void Execute(Autodesk.Revit.ApplicationServices.Application app)
        {
            InsolationAnalysisModel model = InsolationAnalysisModel.GetInstance();
            //Get parameters.
            object[] parameters = model.ExternalEventMgr.GetParameters(ExternalEventTaskType.CheckAndChangeSunSettings);
            // Only a null array is rejected; an empty array would throw on the index below.
            if (parameters == null)
                return;
            // A first argument that is not a view reaches the dialog as null.
            Autodesk.Revit.DB.View currentView = parameters[0] as Autodesk.Revit.DB.View;
            
            Form_Insolation dialog = Form_Insolation.GetInstance();
            dialog.CheckAndChangeSunSettings(currentView);
        }
    }
}
