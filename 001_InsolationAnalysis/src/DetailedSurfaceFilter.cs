/*
 * Selection filter that lets every element and reference pass, so picking is unrestricted.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace InsolationAnalysis
{
    internal class DetailedSurfaceFilter : ISelectionFilter
    {
        public bool AllowElement(Element elem)
        {
            return true;
        }

        public bool AllowReference(Reference reference, XYZ position)
        {
            // The position is ignored, so any picked reference passes.
            return true;
        }
    }
}
