/*
 * Filters the ids reported by a Revit updater and, if any remain, queues a mass dynamic update on
 * the shared InsolationAnalysisModel's external event manager. Added and modified ids are kept
 * only when the element has geometry that is not invisible; deleted ids are copied without lookup.
 */
namespace InsolationAnalysis
{
    using Autodesk.Revit.DB;
    using System.Collections.Generic;

    public class UpdateUtility
    {
        public static void UpdateRevitModel(Document doc, ICollection<ElementId> addedElementIds, ICollection<ElementId> deletedElementIds, ICollection<ElementId> modifiedElementIds)
        {
            IList<ElementId> addedIds = new List<ElementId>();
            IList<ElementId> deletedIds = new List<ElementId>();
            IList<ElementId> modifiedIds = new List<ElementId>();
            foreach (ElementId id in addedElementIds)
            {
                Element element = doc.GetElement(id);
                GeometryObject geometry = element.get_Geometry(new Options());
                // Geometry is read with default Options; a null result or invisible geometry drops
                // the id.
                if ((null != geometry) && (geometry.Visibility != Visibility.Invisible))
                {
                    addedIds.Add(id);
                }
            }
            foreach (ElementId deletedId in deletedElementIds)
            {
                deletedIds.Add(deletedId);
            }
            foreach (ElementId modifiedId in modifiedElementIds)
            {
                Element modifiedElement = doc.GetElement(modifiedId);
                GeometryObject modifiedGeometry = modifiedElement.get_Geometry(new Options());
                if ((null != modifiedGeometry) && (modifiedGeometry.Visibility != Visibility.Invisible))
                {
                    modifiedIds.Add(modifiedId);
                }
            }
            // Example: one deleted id with no visible added or modified ids still raises the
            // event.
            if (((addedIds.Count > 0) || (deletedIds.Count > 0)) || (modifiedIds.Count > 0))
            {
                InsolationAnalysisModel instance = Singleton<InsolationAnalysisModel>.GetInstance();
                // Only the document, deleted ids and modified ids are passed; the filtered added
                // ids serve only in the check above.
                instance.ExternalEventMgr.Raise(ExternalEventTaskType.MassDynamicUpdate, new object[] { doc, deletedIds, modifiedIds });
            }
        }
    }
}
