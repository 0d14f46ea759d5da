using System.Windows.Forms;
using System.Resources;
using InsolationAnalysis.Properties;

using Autodesk.Revit.ApplicationServices;

using Autodesk.Ecotect.EcotectAPI;


namespace InsolationAnalysis
{
    /// <summary>
    /// Class responsible for setting default display style on an active view.
    /// </summary>
    public class ExternalEventSetDefaultDisplayStyle : DualModeEventHandler
    {
        /// <summary>
        /// Gets the name of the external event handler.
        /// </summary>
        public override string GetName()
        {
            // The name is the identifier the host uses for this handler, so each handler returns
            // its own fixed string.
            return "SolarRadiation_SetDefaultDisplayStyle";
        }

        /// <summary>
        /// The Execute method.
        /// </summary>
        public override void Execute(Autodesk.Revit.ApplicationServices.Application app)
        {
            InsolationAnalysisModel model = InsolationAnalysisModel.GetInstance();

            //Get parameters.
            object[] parameters = model.ExternalEventMgr.GetParameters(ExternalEventTaskType.SetDefaultDisplayStyle);
            
            // The task must carry exactly one argument, the target view; any other shape is
            // ignored silently.
            if (parameters == null || parameters.Length != 1)
                return;
            
            Autodesk.Revit.DB.View currentView= parameters[0] as Autodesk.Revit.DB.View;
            if (!ViewUtility.IsViewValid(currentView))
                return;

            // The display styles are created inside a transaction on the view's own document,
            // since the document is only changed inside an open transaction.
            using (Autodesk.Revit.DB.Transaction trans = new Autodesk.Revit.DB.Transaction(currentView.Document))
            {
                trans.Start(Resources.CreateAnalysisDisplayStyles);
                AVFUtil.CreateAnalysisDisplayStyles(currentView.Document);
                trans.Commit();
            }
        }
    }
}
