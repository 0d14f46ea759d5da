using System.Windows.Forms;
using System.Resources;
using InsolationAnalysis.Properties;

using Autodesk.Revit.ApplicationServices;

using Autodesk.Ecotect.EcotectAPI;


namespace InsolationAnalysis
{
    /// <summary>
    /// Class responsible for starting selection of the roof surfaces for an irradiation analysis.
    /// </summary>
    public class ExternalEventSelectRoofSurfaces : DualModeEventHandler
    {
        /// <summary>
        /// Gets the name of the external event handler.
        /// </summary>
        public override string GetName()
        {
            // This name is specific to the roof surface selection handler.
            return "SolarRadiation_SelectRoofSurfaces";
        }

        /// <summary>
        /// The Execute method.
        /// </summary>
        public override void Execute(Autodesk.Revit.ApplicationServices.Application app)
        {
            Form_Insolation dialog = Form_Insolation.GetInstance();
            dialog.SelectRoofSurfaces();
        }
    }
}
