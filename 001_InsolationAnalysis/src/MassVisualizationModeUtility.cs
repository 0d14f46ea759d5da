using Autodesk.Revit.DB;

namespace InsolationAnalysis
{
    public static class MassVisualizationModeUtility
    {
        /// <summary>
        /// The mass display override of the document; no override without a document (the only
        /// call is at startup, before any document is known).
        /// </summary>
        public static MassDisplayTemporaryOverrideType GetCurrentMode(Document doc)
        {
            if (doc == null)
            {
                return default(MassDisplayTemporaryOverrideType);
            }
            return doc.MassDisplayTemporaryOverride;
        }
    }
}
