using System.Windows.Forms;
using System.Resources;
using InsolationAnalysis.Properties;

using Autodesk.Revit.ApplicationServices;

using Autodesk.Ecotect.EcotectAPI;


namespace InsolationAnalysis
{
    /// <summary>
    /// Class responsible for starting selection of the surfaces for an irradiation analysis.
    /// </summary>
    public class ExternalEventSelectSurfaces : DualModeEventHandler
    {
        /// <summary>
        /// Gets the name of the external event handler.
        /// </summary>
        public override string GetName()
        {
            // This name is specific to the surface selection handler.
            return "SolarRadiation_SelectSurfaces";
        }

        /// <summary>
        /// The Execute method.
        /// </summary>
        public override void Execute(Autodesk.Revit.ApplicationServices.Application app)
        {
            Form_Insolation dialog = Form_Insolation.GetInstance();
            dialog.SelectSurfaces();
        }
    }
}
