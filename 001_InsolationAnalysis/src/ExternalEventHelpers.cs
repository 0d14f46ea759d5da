using System;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Ecotect.EcotectAPI;

namespace InsolationAnalysis
{
    /// <summary>
    /// Helper methods to work with Revit API.
    /// </summary>
    public class ExternalEventHelpers
    {
        /// <summary>
        /// Clears the results in the spatial field manager of the view.
        /// </summary>
        public static void ClearSpatialFieldManager(params object[] parameters)
        {
            if (parameters == null || parameters.Length != 1)
                return;

            View currentView = parameters[0] as View;
            if (!ViewUtility.IsViewValid(currentView))
                return;

            Document doc = currentView.Document;
            SpatialFieldManager sfm = SpatialFieldManager.GetSpatialFieldManager(currentView);
            if (sfm != null)
                sfm.Clear();
        }

        /// <summary>
        /// Reset SpatialFieldManager and analysis results.
        /// </summary>
        public static void ResetAnalysisResults(params object[] parameters)
        {
            if (parameters == null || parameters.Length != 1)
                return;

            View currentView = parameters[0] as View;
            if (!ViewUtility.IsViewValid(currentView))
                return;

            Form_Insolation dialog = Form_Insolation.GetInstance();
            bool dialogVisible = dialog.Visible;

            Document doc = currentView.Document;
            using (Transaction trans = new Transaction(doc))
            {
                trans.Start(Properties.Resources.TransactionGeneric);

                SpatialFieldManager sfm = SpatialFieldManager.GetSpatialFieldManager(currentView);
                if (sfm == null)
                {
                    // A new manager gets one measurement slot per result accumulator value, so
                    // every accumulator has a slot.
                    sfm = SpatialFieldManager.CreateSpatialFieldManager(currentView, Enum.GetValues(typeof(EnumResultAccumulator)).GetLength(0));
                    // A fresh manager has no results to clear, so the summary is refreshed only
                    // when stored results exist and the dialog is showing.
                    if (dialogVisible && ResultsUtil.AreResultsAvailable(currentView))
                    {
                        dialog.SetResultsSummaryText();
                    }
                }
                else
                {
                    // An existing manager is cleared, and a visible dialog drops its results to
                    // match. The cleared manager has no primitives left, so the next analysis
                    // initializes the display again, as after a selection change.
                    sfm.Clear();
                    UIMemoryModel memoryModel = InsolationAnalysisModel.GetInstance().UIMemoryModelMgr.GetMemoryModelForView(currentView);
                    if (memoryModel != null)
                        memoryModel.SelectionChanged = true;
                    if (dialogVisible)
                    {
                        dialog.ClearResults(false);
                    }
                }

                trans.Commit();
            }
        }
    }
}
