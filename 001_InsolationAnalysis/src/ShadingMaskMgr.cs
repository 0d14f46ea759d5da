using System;
using System.Collections.Generic;
using Autodesk.Revit;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Ecotect.EcotectAPI;

namespace InsolationAnalysis
{
    /// <summary>
    /// Turns the geometry of the elements in a Revit view into triangles for the Ecotect input
    /// package, then builds the package's bounding box and spatial tree from those triangles.
    /// </summary>
    public class ShadingMaskMgr
    {
        public ShadingMaskMgr()
        {
        }

        /// <summary>
        /// A null view returns before the package is touched. Otherwise the steps run in a fixed
        /// order: reset the package, add the triangles of every element that passes the filter,
        /// inflate the bounding box, and generate the spatial tree. The last two steps see only the
        /// triangles added in between.
        /// </summary>
        public void Update( Document doc, View view )
        {
            if (null == view)
            {
                return;
            }
            
            InputPackageUtil.ResetInputPackage();
            InsolationAnalysisModel model = Singleton<InsolationAnalysisModel>.GetInstance();
            
            // A collector scoped to the view's id gathers only elements visible in that view.
            // WhereElementIsNotElementType then drops type elements, which have no placed
            // geometry.
            FilteredElementCollector collector
                    = new FilteredElementCollector(doc, view.Id);

            Autodesk.Revit.DB.Options options = new Options();

            foreach (Element elem in collector.WhereElementIsNotElementType())
            {
                GeometryObject geomObj = elem.get_Geometry(options);
                // Elements with no geometry, or whose top-level geometry is marked invisible, are
                // skipped before the category check runs.
                if ( null!=geomObj && geomObj.Visibility != Visibility.Invisible)
                {
                    if (IsValidShadowElement(elem, view))
                    {
                        IList<Solid> solids = new List<Solid>();
                        GetSolids(geomObj, ref solids);
                        foreach (Solid solid in solids)
                        {
                            foreach (Face face in solid.Faces)
                            {
                                // Each face is triangulated on its own and a null result is
                                // skipped. The mesh goes in with no transform, so its vertices are
                                // added exactly as the face returns them.
                                Mesh mesh = face.Triangulate();
                                if (null != mesh)
                                {
                                    AddMeshToMask(mesh, null);
                                }
                            }
                        }
                    }

                }
            }
        
            // Inflation and tree generation wait until every element has been processed.
            InputPackageUtil.InflateBoundingBox();

            SpatialTreeUtil.GenerateSpatialTree();


        }

        /// <summary>
        /// Returns true only when all three checks pass: the element has a category, it is not
        /// hidden in the view, and its category is not in the excluded list. For example, a level
        /// element has a category and may be visible, but still returns false.
        /// </summary>
        public bool IsValidShadowElement(Element elem, View view)
        {
            if (null == elem.Category)
            {
                return false;
            }

            bool ret = false;

            if (elem.IsHidden(view))
            {
                return false;
            }

            BuiltInCategory cat = elem.Category.BuiltInCategory;

            // Each category listed here is left out of the shading mask. Any other category counts
            // as shadow-casting.
            switch (cat)
            {
                case (BuiltInCategory)(-2009620):
                case (BuiltInCategory)(-2009619):
                case (BuiltInCategory)(-2009612):
                case (BuiltInCategory)(-2009611):
                case (BuiltInCategory)(-2009610):
                case (BuiltInCategory)(-2009609):
                case (BuiltInCategory)(-2003417):
                case (BuiltInCategory)(-2003412):
                case (BuiltInCategory)(-2003411):
                case (BuiltInCategory)(-2003403):
                case BuiltInCategory.OST_Cameras:
                case (BuiltInCategory)(-2000304):
                case (BuiltInCategory)(-2000303):
                case BuiltInCategory.OST_Levels:
                case (BuiltInCategory)(-2000117):

                    ret = false;
                    break;
                default:
                    ret = true;
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Walks a geometry tree recursively and appends each solid that has faces and edges to the
        /// list. Solids with no faces or no edges fall through every cast and add nothing.
        /// </summary>
        private void GetSolids(GeometryObject geomObj, ref IList<Solid> solids)
        {
            Solid solid = geomObj as Solid;
            if (null != solid && 0 != solid.Faces.Size && 0 != solid.Edges.Size)
            {
                solids.Add(solid);
                return;
            }

            // For a geometry element, each child goes back through this method. A nested solid,
            // element or instance is handled by the matching branch.
            GeometryElement geomElem = geomObj as GeometryElement;
            if (null != geomElem)
            {
                System.Collections.IEnumerator geomObjArr = geomElem.GetEnumerator();
                geomObjArr.Reset();
                while (geomObjArr.MoveNext())
                {
                    GeometryObject obj = geomObjArr.Current as GeometryObject;
                    if (null != obj)
                    {
                        GetSolids(obj, ref solids);
                    }
                }

                return;
            }

            GeometryInstance geomInst = geomObj as GeometryInstance;
            if (null != geomInst)
            {
                // GetInstanceGeometry gives the instance's geometry already placed in model
                // coordinates. That is why meshes found here are added with a null transform.
                System.Collections.IEnumerator geomObjArr = geomInst.GetInstanceGeometry().GetEnumerator();
                geomObjArr.Reset();
                while (geomObjArr.MoveNext())
                {
                    GeometryObject obj = geomObjArr.Current as GeometryObject;
                    if (null != obj)
                    {
                        // Solids nested in an instance, and those of instances nested in it, are
                        // collected into the list for the caller to triangulate, while meshes are
                        // sent to the mask straight away.
                        Solid solidTmp = obj as Solid;
                        if ( null != solidTmp )
                        {
                            GetSolids(solidTmp, ref solids);
                        }

                        GeometryInstance instTmp = obj as GeometryInstance;
                        if (null != instTmp)
                        {
                            GetSolids(instTmp, ref solids);
                        }

                        Mesh meshTmp = obj as Mesh;
                        if (null != meshTmp)
                        {
                            AddMeshToMask(meshTmp, null);
                        }
                    }
                }
            }

            return;
        }

        /// <summary>
        /// Adds every triangle of the mesh to the input package, optionally mapping each vertex
        /// through trans first. A mesh with 4 triangles makes 4 AddTriangle calls of nine
        /// coordinates each.
        /// </summary>
        private void AddMeshToMask(Mesh mesh, Transform trans)
        {
            UInt32 size = (UInt32)mesh.NumTriangles;

            for (int i = 0; i < size; ++i)
            {
                MeshTriangle triangle = mesh.get_Triangle(i);

                XYZ v1 = triangle.get_Vertex(0);
                XYZ v2 = triangle.get_Vertex(1);
                XYZ v3 = triangle.get_Vertex(2);
                
                // With a null transform, the vertices pass through unchanged. Both callers pass
                // null.
                if (null != trans)
                {
                    v1 = trans.OfPoint(v1);
                    v2 = trans.OfPoint(v2);
                    v3 = trans.OfPoint(v3);
                }

                Autodesk.Ecotect.EcotectAPI.InputPackageUtil.AddTriangle(v1.X, v1.Y, v1.Z,
                                                                        v2.X, v2.Y, v2.Z,
                                                                        v3.X, v3.Y, v3.Z);
            }
        }
    }
}
