using System.Windows.Forms;
using System.Resources;
using InsolationAnalysis.Properties;

using Autodesk.Revit.ApplicationServices;

using Autodesk.Ecotect.EcotectAPI;


namespace InsolationAnalysis
{
    /// <summary>
    /// Class responsible for the event when user settings are changed.
    /// </summary>
    public class ExternalEventUserSettingChanged : DualModeEventHandler
    {
        /// <summary>
        /// Gets the name of the external event handler.
        /// </summary>
        public override string GetName()
        {
            // This name is specific to the user setting handler.
            return "SolarRadiation_UserSettingChanged";
        }

        /// <summary>
        /// The Execute method.
        /// </summary>
        public override void Execute(Autodesk.Revit.ApplicationServices.Application app)
        {
            Form_Insolation dialog = Form_Insolation.GetInstance();
            dialog.UserSettingChanged();
        }

    }
}
