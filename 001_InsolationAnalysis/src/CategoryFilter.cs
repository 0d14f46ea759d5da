/*
 * Restricts interactive Revit element picking to elements whose built-in category is in a fixed
 * set, such as walls, floors, roofs, masses, topography and structural members; elements with no
 * category are rejected.
 */
namespace InsolationAnalysis
{
    using Autodesk.Revit.DB;
    using Autodesk.Revit.UI.Selection;

    internal class CategoryFilter : ISelectionFilter
    {
        public bool AllowElement(Element elem)
        {
            if (elem.Category != null)
            {
                switch (elem.Category.BuiltInCategory)
                {
                    case BuiltInCategory.OST_Columns:
                    case BuiltInCategory.OST_Ceilings:
                    // Three cases are given only as raw numeric values cast to the enum and must
                    // be kept exactly as they stand.
                    case (BuiltInCategory)(-2000060):
                    case BuiltInCategory.OST_Floors:
                    case BuiltInCategory.OST_Mass:
                    case BuiltInCategory.OST_Roofs:
                    case (BuiltInCategory)(-2001261):
                    case (BuiltInCategory)(-2003500):
                    case BuiltInCategory.OST_StructuralColumns:
                    case BuiltInCategory.OST_StructuralFoundation:
                    case BuiltInCategory.OST_StructuralFraming:
                    case BuiltInCategory.OST_Topography:
                    case BuiltInCategory.OST_Walls:
                        return true;
                }
            }
            return false;
        }

        public bool AllowReference(Reference reference, XYZ position)
        {
            // References are not filtered further, so AllowElement alone decides what can be
            // picked.
            return true;
        }
    }
}
