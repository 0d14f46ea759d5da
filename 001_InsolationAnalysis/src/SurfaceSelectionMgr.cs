using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using InsolationAnalysis.Properties;

namespace InsolationAnalysis
{
    /// <summary>
    ///  The surfaces selected in the analysis result ui.
    /// </summary>
    internal class SurfaceSelectionMgr
    {
        /// <summary>
        /// Get all the top faces of Roofs in the view.
        /// </summary>
        /// <param name="view">The view.</param>
        /// <returns>All the top faces of Roofs.</returns>
        public IList<Reference> GetAllRoofSurfaces(View view)
        {
            IList<Reference> selectedFaceList = new List<Reference>();
            FilteredElementCollector collector = new FilteredElementCollector(view.Document, view.Id);
            ICollection<Element> roofs = collector.OfClass(typeof(RoofBase)).ToElements();
            foreach (Element e in roofs)
            {
                RoofBase roof = e as RoofBase;
                if (null == roof)
                {
                    continue;
                }
                // Get top faces of roof.
                IList<Reference> references = HostObjectUtils.GetTopFaces(roof);
                foreach (Reference reference in references)
                {
                    // A top-face reference is kept only if it resolves to geometry on that roof.
                    GeometryObject geomObj = roof.GetGeometryObjectFromReference(reference);
                    if (geomObj != null)
                    {
                        selectedFaceList.Add(reference);
                    }
                }
            }
            return selectedFaceList;
        }

        /// <summary>
        /// Get all the surfaces of the masses in the view.
        /// </summary>
        /// <param name="view">The view.</param>
        /// <returns>All the surfaces of the masses.</returns>
        public IList<Reference> GetAllMassSurfaces(View view)
        {
            IList<Reference> selectedFaceList = new List<Reference>();
            // With the Mass category hidden this returns an empty list, so callers wanting masses
            // must unhide them first, as SelectSurfacesOfType does.
            if (!AreMassSurfacesVisible(view))
            {
                return selectedFaceList;
            }

            // As in the roof query, this collector is limited to elements in the view.
            FilteredElementCollector collector = new FilteredElementCollector(
                view.Document, view.Id);
            IList<Element> masses = collector.OfCategory(BuiltInCategory.OST_Mass).ToElements();
            Options options = new Options();
            // We are actually expecting a reference to be computed.
            options.ComputeReferences = true;
            foreach (Element e in masses)
            {
                GeometryElement geomElement = e.get_Geometry(options);
                System.Collections.IEnumerator geomEnum = geomElement.GetEnumerator();
                geomEnum.Reset();
                while (geomEnum.MoveNext())
                {
                    GeometryObject geomObj = geomEnum.Current as GeometryObject;
                    if (null != geomObj)
                    {
                        Solid solid = geomObj as Solid;
                        // Only solids directly in the element's geometry are walked; geometry
                        // nested inside other geometry objects is not searched.
                        if (null != solid)
                        {
                            // go through the faces on the solid
                            foreach (Face f in solid.Faces)
                            {
                                // Faces without a reference are skipped, so the result holds only
                                // faces that can be stored and selected.
                                if (null != f.Reference)
                                {
                                    selectedFaceList.Add(f.Reference);
                                }
                            }
                        }
                    }
                }
            }
            return selectedFaceList;
        }

        /// <summary>
        /// Get surface of a specific geometry type in the view.
        /// </summary>
        /// <param name="view">The view.</param>
        /// <param name="surfaceType">Geometry Type.</param>
        /// <returns>All surfaces of the surface type.</returns>
        public IList<Reference> GetSurfacesOfType(View view, ESurfaceSelection surfaceType)
        {
            // For Any, roofs win: if at least one roof face exists, masses are never queried. If
            // neither kind has faces, a new empty list is returned.
            if (surfaceType == ESurfaceSelection.Any || surfaceType == ESurfaceSelection.RoofExterior)
            {
                IList<Reference> roofSurfaces = GetAllRoofSurfaces(view);
                if (roofSurfaces.Count() > 0)
                {
                    return roofSurfaces;
                }
            }
            if (surfaceType == ESurfaceSelection.Any || surfaceType == ESurfaceSelection.Mass)
            {
                IList<Reference> massSurfaces = GetAllMassSurfaces(view);
                if (massSurfaces.Count() > 0)
                {
                    return massSurfaces;
                }
            }

            return new List<Reference>();
        }

        /// <summary>
        /// 1. Get all the top faces of Roofs in the current view
        /// 2. Set just those faces as selected in the current view
        /// </summary>
        /// <param name="view">The view.</param>
        public bool SelectAllRoofSurfaces(View view)
        {
            // Returns false only when the view has no memory model; finding no roofs still returns
            // true and leaves the previous selection and setting unchanged.
            var insModel = Singleton<InsolationAnalysisModel>.GetInstance();
            UIMemoryModel memoryModel = insModel.UIMemoryModelMgr.GetMemoryModelForView(view);
            if (memoryModel == null)
            {
                return false;
            }
            IList<Reference> selectedFaceList = GetAllRoofSurfaces(view);
            if (selectedFaceList.Count > 0)
            {
                // The selection and surface setting are stored before the results update so that
                // the update sees the new faces.
                memoryModel.SetSelectedFacesMap(selectedFaceList);
                memoryModel.CalcSetting.SurfaceSelection = ESurfaceSelection.RoofExterior;

                // compute if light
                insModel.UpdateAnalysisResultsIfRequired(view, false);

                // zoom
                insModel.UpdateSelectedFaces(view, selectedFaceList);
            }
            return true;
        }

        /// <summary>
        /// 1. Get all the mass faces in the current view
        /// 2. Set just those faces as selected in the current view
        /// </summary>
        /// <param name="view">The view.</param>
        public bool SelectAllMassSurfaces(View view)
        {
            // Same contract as SelectAllRoofSurfaces: false only without a memory model, and an
            // empty mass list changes nothing.
            var insModel = Singleton<InsolationAnalysisModel>.GetInstance();
            UIMemoryModel memoryModel = insModel.UIMemoryModelMgr.GetMemoryModelForView(view);
            if (memoryModel == null)
            { 
                return false;
            }

            IList<Reference> selectedFaceList = GetAllMassSurfaces(view);
            if (selectedFaceList.Count > 0)
            {
                memoryModel.SetSelectedFacesMap(selectedFaceList);
                memoryModel.CalcSetting.SurfaceSelection = ESurfaceSelection.Mass;

                // compute if light
                insModel.UpdateAnalysisResultsIfRequired(view, false);

                // zoom
                insModel.UpdateSelectedFaces(view, selectedFaceList);
            }
            return true;
        }

        /// <summary>
        /// Select surfaces of specified Surface Type.
        /// </summary>
        /// <param name="view">The current view.</param>
        /// <param name="surfaceType">Type of surfaces.</param>
        public bool SelectSurfacesOfType(View view, ESurfaceSelection surfaceType)
        {
            if (surfaceType == ESurfaceSelection.Any || surfaceType == ESurfaceSelection.RoofExterior)
            {
                // The roof faces are gathered here and again inside SelectAllRoofSurfaces.
                IList<Reference> roofSurfaces = GetAllRoofSurfaces(view);
                if (roofSurfaces.Count() > 0)
                {
                    return SelectAllRoofSurfaces(view);
                }
            }
            if (surfaceType == ESurfaceSelection.Any || surfaceType == ESurfaceSelection.Mass)
            {
                // Masses are unhidden before they are collected, because GetAllMassSurfaces
                // returns nothing while they are hidden. This commits a document change even when
                // no mass faces are then found.
                SetMassSurfacesVisible(view);
                IList<Reference> massSurfaces = GetAllMassSurfaces(view);
                if (massSurfaces.Count() > 0)
                {
                    return SelectAllMassSurfaces(view);
                }
            }
            // False when no surface of the requested kind exists; the SelectAll calls can also
            // return false when the view has no memory model.
            return false;
        }

        /// <summary>
        /// Check whether mass surfaces are visible.
        /// </summary>
        /// <param name="view">The current view.</param>
        private bool AreMassSurfacesVisible(View view)
        {
            bool isVisible = false;
            // A missing Mass category counts as hidden.
            Category massCategory = view.Document.Settings.Categories.get_Item(BuiltInCategory.OST_Mass);
            if (massCategory != null)
            {
                isVisible = !view.GetCategoryHidden(massCategory.Id);
            }
            return isVisible;
        }

        /// <summary>
        /// Make mass surfaces visible.
        /// </summary>
        /// <param name="view">The current view.</param>
        private void SetMassSurfacesVisible(View view)
        {
            if (!AreMassSurfacesVisible(view))
            {
                // Changing category visibility modifies the document, so it needs its own
                // transaction; its name is what Revit shows in undo.
                using (Transaction trans = new Transaction(view.Document))
                {
                    trans.Start(Resources.TurnOnMasses);

                    // change the visible settings in the current view, Mass and mass surfaces
                    Category massCategory = view.Document.Settings.Categories.get_Item(BuiltInCategory.OST_Mass);
                    if (massCategory != null)
                    {
                        view.SetCategoryHidden(massCategory.Id, false);
                    }

                    trans.Commit();
                }
            }
        }
    }
}
