using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace InsolationAnalysis
{
    /// <summary>
    /// Keeps the faces analysed in each view, one AnalyzeFacesPackage per view UniqueId.
    /// </summary>
    public class AnalyzeFacesMgr
    {
        private Dictionary<string, AnalyzeFacesPackage> m_ViewAnalyzeFacesPackageDict = new Dictionary<string, AnalyzeFacesPackage>();

        public AnalyzeFacesMgr()
        {
        }

        public Dictionary<string, AnalyzeFacesPackage> ViewAnalyzeFacesPackageDict
        {
            get { return m_ViewAnalyzeFacesPackageDict; }
        }

        /// <summary>
        /// The faces of the view; an empty list when the view has none.
        /// </summary>
        public IList<Reference> GetViewAnalyzeFaces(string viewUniqueId)
        {
            AnalyzeFacesPackage package;
            if (m_ViewAnalyzeFacesPackageDict.TryGetValue(viewUniqueId, out package))
            {
                return package.AnalyzeFace_List;
            }
            return new List<Reference>();
        }

        /// <summary>
        /// The package's own list of face averages, so callers fill it in place.
        /// </summary>
        public IList<double> GetViewAnalyzeFaceAverages(string viewUniqueId)
        {
            AnalyzeFacesPackage package;
            if (m_ViewAnalyzeFacesPackageDict.TryGetValue(viewUniqueId, out package))
            {
                return package.AnalyzeFace_AverageInsolation;
            }
            return new List<double>();
        }

        /// <summary>
        /// Replaces the faces of the view and rebuilds their calculation nodes, through the
        /// SetFaceMap external event.
        /// </summary>
        public void SetFaceMap(string viewUniqueId, IList<Reference> faces)
        {
            InsolationAnalysisModel model = Singleton<InsolationAnalysisModel>.GetInstance();
            model.ExternalEventMgr.Raise(ExternalEventTaskType.SetFaceMap, viewUniqueId, faces);
        }

        /// <summary>
        /// Drops the faces of deleted elements from every view. Faces of modified elements stay;
        /// their calculation nodes are rebuilt by the next SetFaceMap, since the caller marks the
        /// shading mask as changed.
        /// </summary>
        public void UpdateAnalyzeFaces(IList<ElementId> deletedElementIds, IList<ElementId> modifiedElementIds)
        {
            foreach (AnalyzeFacesPackage package in m_ViewAnalyzeFacesPackageDict.Values)
            {
                for (int i = package.AnalyzeFace_ElementId_List.Count - 1; i >= 0; i--)
                {
                    if (deletedElementIds.Contains(package.AnalyzeFace_ElementId_List[i]))
                    {
                        package.AnalyzeFace_ElementId_List.RemoveAt(i);
                        package.AnalyzeFace_List.RemoveAt(i);
                    }
                }
            }
        }
    }
}
