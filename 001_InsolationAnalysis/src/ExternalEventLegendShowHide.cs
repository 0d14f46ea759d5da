using System.Windows.Forms;
using System.Resources;
using InsolationAnalysis.Properties;
using Autodesk.Revit.UI;
using Autodesk.Ecotect.EcotectAPI;


namespace InsolationAnalysis
{
    /// <summary>
    /// Class responsible for showing or hiding the analysis display legend.
    /// </summary>
    public class ExternalEventLegendShowHide : DualModeEventHandler
    {
        /// <summary>
        /// Gets the name of the external event handler.
        /// </summary>
        public override string GetName()
        {
            // This name is specific to the legend handler.
            return "SolarRadiation_LegendShowHide";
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
            // The legend is toggled by posting the host's own command, so it runs after this
            // handler returns, not inside it.
            RevitCommandId id = RevitCommandId.LookupPostableCommandId(PostableCommand.AnalysisDisplayLegend);
            app.PostCommand(id);
        }
    }
}
