/*
 * Selection filter that accepts only mass elements; elements without a category are rejected, and
 * every reference is accepted.
 */
namespace InsolationAnalysis
{
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI.Selection;

    internal class MassFilter : ISelectionFilter
    {
        public bool AllowElement(Element elem)
        {
            if ((elem.Category != null) && (elem.Category.BuiltInCategory == BuiltInCategory.OST_Mass))
            {
                return true;
            }
            return false;
        }

        public bool AllowReference(Reference reference, XYZ position)
        {
            return true;
        }
    }
}
