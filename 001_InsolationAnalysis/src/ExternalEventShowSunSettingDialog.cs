using System;
using Autodesk.Revit.UI;

namespace InsolationAnalysis
{
    /// <summary>
    /// Class responsible for showing the sun setting dialog.
    /// </summary>
    public class ExternalEventShowSunSettingDialog:DualModeEventHandler
    {
        /// <summary>
        /// Gets the name of the external event handler.
        /// </summary>
        public override string GetName()
        {
            // This name is specific to the sun settings dialog handler.
            return "SolarRadiation_ShowSunSettingDialog";
        }

        /// <summary>
        /// Posting a command needs the UI application, so without a UI there is nothing to do.
        /// </summary>
        public override void Execute(Autodesk.Revit.ApplicationServices.Application app)
        {
        }

        /// <summary>
        /// The Execute method.
        /// </summary>
        public override void Execute(Autodesk.Revit.UI.UIApplication app)
        {
            // Posting the command can throw; a failure is swallowed so the handler never
            // propagates an error to the host.
            try
            {
                RevitCommandId id = RevitCommandId.LookupPostableCommandId(PostableCommand.SunSettingDialog);
                app.PostCommand(id);
            }
            catch (Exception)
            {
                // IGNORE
            }
        }
    }
}
