using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;

namespace InsolationAnalysis
{
    /// <summary>
    /// Manager class for storing UI information on a per view basis, including UIMemoryModels whose instance stores data about the missing elements of analysis on a per view basis.
    /// </summary>
    public class UIMemoryModelMgr
    {
        /// <summary>
        /// A dictionary of unique view ids to UIMemoryModels.
        /// </summary>
        public Dictionary<string, UIMemoryModel> View_UIMemoryModel_Dict = new Dictionary<string, UIMemoryModel>();

        /// <summary>
        /// The dynamic model driving the application.
        /// </summary>
        private InsolationAnalysisModel m_Model = null;
        /// <summary>
        /// The last view in which insolation analysis was supported.
        /// </summary>
        private View m_LastInsolationSupportedView;

        /// <summary>
        /// Return the UIMemoryModel for given view. according to view's UniqueId.
        /// </summary>
        /// <param name="view">The view to get UIMemoryModel.</param>
        /// <returns>The UIMemoryModel for given view.</returns>
        public UIMemoryModel GetMemoryModelForView(View view)
        {
            // Returns null when the view has no entry; callers must check before use.
            if (!View_UIMemoryModel_Dict.ContainsKey(view.UniqueId))
            {
                return null;
            }
            return View_UIMemoryModel_Dict[view.UniqueId];
        }

        /// <summary>
        /// Check whether has some UIMemoryModel is invalid which could be caused by view being deleted.
        /// </summary>
        /// <returns>The view has valid UIMemoryModel.</returns>
        public IList<string> CheckForDeletedView()
        {
            // Stale keys are collected, not removed, because the dictionary cannot be changed
            // while its keys are being enumerated; the caller removes them.
            IList<string> viewIds = new List<string>();
            Dictionary<string, UIMemoryModel>.KeyCollection keys = View_UIMemoryModel_Dict.Keys;
            foreach (string key in keys)
            {
                UIMemoryModel memModel = View_UIMemoryModel_Dict[key];
                if (memModel.View == null)
                {
                    viewIds.Add(key);
                }
                else
                {
                    // An exception when reading UniqueId is taken to mean the view has been
                    // deleted.
                    try
                    {
                        string uniqueId = memModel.View.UniqueId;
                    }
                    catch
                    {
                        viewIds.Add(key);
                    }
                }
            }
            return viewIds;
        }

        /// <summary>
        /// Discard the recent face selections if they're not applied to analyze
        /// </summary>
        public void DiscardRecentSelectFaces()
        {
            // The model is fetched lazily on first use.
            if (m_Model == null)
            {
                m_Model = Singleton<InsolationAnalysisModel>.GetInstance();
            }

            if (m_LastInsolationSupportedView != null)
            {
                // Restores the selection to the faces last applied for analysis in that view. This
                // throws if that view has no memory model entry.
                View_UIMemoryModel_Dict[m_LastInsolationSupportedView.UniqueId].SetSelectedFacesMap(
                    m_Model.AnalyzeFacesMgr.GetViewAnalyzeFaces(m_LastInsolationSupportedView.UniqueId));
            }
        }

        /// <summary>
        /// Update the face selections for specific view.
        /// </summary>
        /// <param name="viewId">The view to update.</param>
        /// <param name="selectedFaceRefs">The new face selections.</param>
        public void UpdateLastSelectedFacesMap(string viewId, IList<Reference> selectedFaceRefs)
        {
            // The indexer throws when viewId has no entry.
            View_UIMemoryModel_Dict[viewId].SetSelectedFacesMap(selectedFaceRefs);
        }
        /// <summary>
        /// Retrieve or set the last view in which insolation analysis was supported
        /// </summary>
        public View LastInsolationSupportedView
        {
            get
            {
                return m_LastInsolationSupportedView;
            }
            set
            {
                m_LastInsolationSupportedView = value;
            }
        }
    }
}
