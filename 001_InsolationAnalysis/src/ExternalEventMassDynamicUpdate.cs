/*
 * Runs after elements change during an analysis. It takes the document, deleted ids and modified
 * ids queued for the MassDynamicUpdate task, and refreshes the set of analyzed faces. It then
 * marks the document's shading mask as changed, resets the spatial field manager of the active
 * view and asks for results to be recomputed. Malformed parameters end it before any state is
 * touched.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Resources;
using System.Collections;
using InsolationAnalysis.Properties;

using Autodesk.Revit.ApplicationServices;

using Autodesk.Ecotect.EcotectAPI;


namespace InsolationAnalysis
{
    /// <summary>
    /// Class responsible for analyzing faces of newly added or modified elements on change.
    /// </summary>
    public class ExternalEventMassDynamicUpdate : DualModeEventHandler
    {
        /// <summary>
        /// Gets the name of the external event handler.
        /// </summary>
        public override string GetName()
        {
            return "SolarRadiation_MassDynamicUpdate";
        }

        /// <summary>
        /// The Execute method.
        /// </summary>
        public override void Execute(Autodesk.Revit.ApplicationServices.Application app)
        {
            InsolationAnalysisModel model = InsolationAnalysisModel.GetInstance();
            
            object[] parameters = model.ExternalEventMgr.GetParameters(ExternalEventTaskType.MassDynamicUpdate);
            // Three arguments are expected: the document, the deleted elements, and the modified
            // elements.
            if (parameters == null || parameters.Length != 3)
                return;

            Autodesk.Revit.DB.Document doc = parameters[0] as Autodesk.Revit.DB.Document;
            if (doc == null)
                return;
            
            // A failed cast gives null, so lists of another type stop the event at the check
            // below.
            System.Collections.Generic.IList<Autodesk.Revit.DB.ElementId> deletedElementIds = parameters[1] as System.Collections.Generic.IList<Autodesk.Revit.DB.ElementId>;
            System.Collections.Generic.IList<Autodesk.Revit.DB.ElementId> modifiedElementIds = parameters[2] as System.Collections.Generic.IList<Autodesk.Revit.DB.ElementId>;
            
            if (deletedElementIds == null || modifiedElementIds == null)
                return;

            // Faces are updated first so that the reset and the recompute below work on the new
            // set of faces.
            model.AnalyzeFacesMgr.UpdateAnalyzeFaces(deletedElementIds, modifiedElementIds);

            // The flag is keyed by the identifier read from the document's persisted data.
            model.SetShadingMaskChangedSinceAnalysis(Persistence.ReadDocumentIdentifier(doc), true);

            model.VisualizationMgr.ResetSpatialFieldManager(doc.ActiveView);

            UIMemoryModel memoryModel = model.UIMemoryModelMgr.GetMemoryModelForView(doc.ActiveView);
            // The flag is set before the update call so that the update sees a changed selection.
            // ResetAnalysisResults sets the same flag after clearing a manager.
            if (memoryModel != null)
                memoryModel.SelectionChanged = true;
            model.UpdateAnalysisResultsIfRequired(doc.ActiveView, false);
        }
    }
}
