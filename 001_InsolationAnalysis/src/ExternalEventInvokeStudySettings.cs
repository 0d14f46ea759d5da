using System.Windows.Forms;
using InsolationAnalysis.Properties;
using System.Resources;

using Autodesk.Revit.ApplicationServices;

using Autodesk.Ecotect.EcotectAPI;


namespace InsolationAnalysis
{
    /// <summary>
    /// Class that invokes the edit settings dialog for irradiation analysis.
    /// </summary>
    public class ExternalEventInvokeStudySettings : DualModeEventHandler
    {
        /// <summary>
        /// Gets the name of the external event handler.
        /// </summary>
        public override string GetName()
        {
            // This name is specific to the study settings handler.
            return "SolarRadiation_InvokeStudySettings";
        }

        /// <summary>
        /// The Execute method.
        /// </summary>
        public override void Execute(Autodesk.Revit.ApplicationServices.Application app)
        {
            Form_Insolation dialog = Form_Insolation.GetInstance();
            dialog.InvokeStudySettings();
        }
    }
}
