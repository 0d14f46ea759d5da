using Autodesk.Revit.DB;

namespace InsolationAnalysis
{
    public static class FaceUtility
    {
        /// <summary>
        /// A face is visible when its element still exists, is not hidden in the view, its
        /// category is shown there, and the reference still gives a face.
        /// </summary>
        public static bool IsReferenceVisibleInView(View view, Reference faceRef)
        {
            Element element = view.Document.GetElement(faceRef);
            if (element == null || element.IsHidden(view))
            {
                return false;
            }
            if (element.Category != null && view.GetCategoryHidden(element.Category.Id))
            {
                return false;
            }
            return element.GetGeometryObjectFromReference(faceRef) is Face;
        }
    }
}
