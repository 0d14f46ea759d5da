using System.Windows.Forms;
using System.Resources;
using InsolationAnalysis.Properties;

using Autodesk.Revit.ApplicationServices;

using Autodesk.Ecotect.EcotectAPI;


namespace InsolationAnalysis
{
    /// <summary>
    /// Class responsible for hiding the analysis dialog.
    /// </summary>
    public class ExternalEventHideDialog : DualModeEventHandler
    {
        /// <summary>
        /// Gets the name of the external event handler.
        /// </summary>
        public override string GetName()
        {
            // This name is specific to the dialog hiding handler.
            return "SolarRadiation_HideDialog";
        }

        /// <summary>
        /// The Execute method.
        /// </summary>
        public override void Execute(Autodesk.Revit.ApplicationServices.Application app)
        {
            Form_Insolation dialog = Form_Insolation.GetInstance();
            dialog.HideDialog();
        }
    }
}
