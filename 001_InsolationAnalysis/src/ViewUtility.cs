using Autodesk.Revit.DB;

namespace InsolationAnalysis
{
    public static class ViewUtility
    {
        /// <summary>
        /// Only orthographic 3D views of a project that are not templates can be analysed. A null
        /// view counts as not 3D.
        /// </summary>
        public static EnumViewSupported DoesViewSupportPlugin(View view)
        {
            if (!IsViewValid(view))
            {
                return EnumViewSupported.Not3D;
            }
            if (view.Document.IsFamilyDocument)
            {
                return EnumViewSupported.FamilyDocument;
            }
            if (view.IsTemplate)
            {
                return EnumViewSupported.Template;
            }
            View3D view3D = view as View3D;
            if (view3D == null)
            {
                return EnumViewSupported.Not3D;
            }
            if (view3D.IsPerspective)
            {
                return EnumViewSupported.Perspective;
            }
            return EnumViewSupported.Valid;
        }

        /// <summary>
        /// False for a null view or one no longer in its document.
        /// </summary>
        public static bool IsViewValid(View view)
        {
            return view != null && view.IsValidObject;
        }
    }
}
