/*
 * Sets the model graphics display style of the active view from a selector and a name queued for
 * the SelectDisplayStyle task. Selector zero clears the style to the invalid id. Any other value
 * searches the document's analysis display styles for an element with a matching name and applies
 * the first match. In both cases the view parameter and the visualization manager are changed
 * inside one transaction, so they stay in step. Missing parameters, an invalid view, a blank name
 * or a view without the parameter leave everything unchanged.
 */
using System.Windows.Forms;
using System.Resources;
using InsolationAnalysis.Properties;

using Autodesk.Revit.ApplicationServices;

using Autodesk.Ecotect.EcotectAPI;


namespace InsolationAnalysis
{
    /// <summary>
    /// Class responsible for showing or hiding analysis display style in (specific) view.
    /// </summary>
    public class ExternalEventSelectDisplayStyle : DualModeEventHandler
    {
        /// <summary>
        /// Gets the name of the external event handler.
        /// </summary>
        public override string GetName()
        {
            return "SolarRadiation_SelectDisplayStyle";
        }

        /// <summary>
        /// The Execute method.
        /// </summary>
        public override void Execute(Autodesk.Revit.ApplicationServices.Application app)
        {
            InsolationAnalysisModel model = InsolationAnalysisModel.GetInstance();

            //Get parameters.
            object[] parameters = model.ExternalEventMgr.GetParameters(ExternalEventTaskType.SelectDisplayStyle);

            if (app == null)
                return;
            // The view comes from the active document, not from the queued parameters.
            Autodesk.Revit.DB.View currentView = ExtComCall.ActiveDocument.ActiveView;
            if (!ViewUtility.IsViewValid(currentView))
                return;

            if (parameters == null || parameters.Length != 2)
                return;

            // This unboxing cast needs a boxed int; a null or another type throws here rather than
            // returning.
            int nDisplayStyle = (int)parameters[0];
            string displayStyleName = parameters[1] as string;

            // A blank name stops the event even when the selector is zero, where the name is not
            // otherwise used.
            if (string.IsNullOrWhiteSpace(displayStyleName))
                return;
            
            //Get display style parameter
            Autodesk.Revit.DB.Parameter param = currentView.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.MODEL_GRAPHICS_STYLE);
            if (null != param)
            {
                if (nDisplayStyle == 0)
                {
                    using (Autodesk.Revit.DB.Transaction trans = new Autodesk.Revit.DB.Transaction(currentView.Document))
                    {
                        trans.Start(Resources.TransactionGeneric);

                        param.Set(Autodesk.Revit.DB.ElementId.InvalidElementId);
                        // The invalid id is passed on as well, so the visualization manager
                        // records that no style is set.
                        model.VisualizationMgr.ChangeDisplayStyle(currentView, Autodesk.Revit.DB.ElementId.InvalidElementId);

                        trans.Commit();
                    }
                }
                else
                {
                    //Get analysis graphics display styles
                    Autodesk.Revit.DB.FilteredElementCollector elementCollector = new Autodesk.Revit.DB.FilteredElementCollector(currentView.Document);
                    // Only elements of this category are searched, so an element of another
                    // category with the same name cannot match.
                    elementCollector = elementCollector.OfCategory(Autodesk.Revit.DB.BuiltInCategory.OST_VisGraphDisplaySet);

                    foreach (Autodesk.Revit.DB.Element element in elementCollector)
                    {
                        // Names compare exactly and case-sensitively. With duplicate names, the
                        // first element enumerated wins. No match leaves the view unchanged and
                        // reports nothing.
                        if (element.Name == displayStyleName)
                        {
                            using (Autodesk.Revit.DB.Transaction trans = new Autodesk.Revit.DB.Transaction(currentView.Document))
                            {
                                trans.Start(Resources.TransactionGeneric);

                                param.Set(element.Id);
                                model.VisualizationMgr.ChangeDisplayStyle(currentView, element.Id);

                                trans.Commit();
                                // Returning after the first match means at most one transaction is
                                // committed.
                                return;
                            }
                        }
                    }
                }
            }
        }
    }
}
