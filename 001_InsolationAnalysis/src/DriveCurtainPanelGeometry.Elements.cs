using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace InsolationAnalysis
{
    public partial class DriveCurtainPanelGeometry
    {
        /// <summary>
        /// All elements of type T in the document of the active view.
        /// </summary>
        private List<T> GetElements<T>() where T : Element
        {
            return new FilteredElementCollector(m_activeView.Document).OfClass(typeof(T)).Cast<T>().ToList();
        }
    }
}
