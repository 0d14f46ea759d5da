using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit;
using Autodesk.Revit.DB;

using Autodesk.Ecotect.EcotectAPI;    

namespace InsolationAnalysis
{
    /// <summary>
    /// A collection of calculation (query) points for a face that can be modified. 
    /// </summary>
    public class FaceCalculationNodes
    {
        /// <summary>
        /// The Constructor.
        /// </summary>
        public FaceCalculationNodes()
        {
        }

        /// <summary>
        /// Initialize the face calculation nodes.
        /// </summary>
        ///
        /// <param name="CPM"> The calculation point manager to which this collection belongs. </param>
        /// <param name="faceRef"> The face reference to which this collection belongs. </param>
        public void Initialize(CalculationPointMgr CPM, Reference faceRef)
        {
            m_CPM = CPM;
            m_FaceRef = faceRef;
            // The face resolves through the active document; if it does not resolve, the UV box
            // stays unset and point generation will fail.
            if (null != m_Face)
            {
                m_UVBox = m_Face.GetBoundingBox();
            }
        }
        
        /// <summary>
        /// Set internal calculation points and distance table.
        /// </summary>
        /// 
        /// <param name="calculationPtDistTable"> Mapping between calculation point distance interval and complexity value. </param>
        public void SetCalculationPtDistTable(Dictionary<int, double> calculationPtDistTable)
        {
            this.m_CalculationPtDistTable = calculationPtDistTable;
        }
                
        /// <summary>
        /// Get the calculation points associated with a given complexity.
        /// </summary>
        /// 
        /// <param name="nComplexity"> The complexity value. </param>
        /// 
        /// <returns> List of calculation points.</returns>
        public List<CalculationPoint> GetCalculationPoints(int nComplexity)
        {
            // Results are cached for the last complexity only; a repeat call returns the same list
            // instance and builds no new points.
            if (m_nComplexity == nComplexity)
            {
                return m_CalComplexityCPs;
            }
            
            double dCalcPointDistance = m_CalculationPtDistTable[nComplexity];
         
            List<CalculationPoint> calPts = new List<CalculationPoint>();
            List<UV> uvs = new List<UV>();
            Autodesk.Revit.DB.Face face = m_Face;
            
            // Face lengths are measured in model space through the midpoint, so curved faces get a
            // spacing based on arc length rather than on the UV span.
            XYZ zeroXYZ = face.Evaluate(new UV(m_UVBox.Min.U, (m_UVBox.Min.V + m_UVBox.Max.V) / 2));
            XYZ centerXYZ = face.Evaluate(new UV((m_UVBox.Min.U + m_UVBox.Max.U) / 2, (m_UVBox.Min.V + m_UVBox.Max.V) / 2));
            XYZ maxUXYZ = face.Evaluate(new UV(m_UVBox.Max.U, (m_UVBox.Min.V + m_UVBox.Max.V) / 2));
            XYZ maxVXYZ = face.Evaluate(new UV((m_UVBox.Min.U + m_UVBox.Max.U) / 2, m_UVBox.Max.V));
            XYZ centerVXYZ = face.Evaluate(new UV((m_UVBox.Min.U + m_UVBox.Max.U) / 2, (m_UVBox.Min.V + m_UVBox.Max.V) / 2));
            XYZ zeroVXYZ = face.Evaluate(new UV((m_UVBox.Min.U + m_UVBox.Max.U) / 2, m_UVBox.Min.V));

            // Example: U length 12.3 with spacing 2 gives 6.15, which rounds to 6 columns. Each
            // count is clamped to the range 1 to 50.
            int U_Number = (int)Math.Round((zeroXYZ.DistanceTo(centerXYZ) + centerXYZ.DistanceTo(maxUXYZ)) / dCalcPointDistance);
            int V_Number = (int)Math.Round((maxVXYZ.DistanceTo(centerVXYZ) + centerVXYZ.DistanceTo(zeroVXYZ)) / dCalcPointDistance);
            if (U_Number <= 0)
                U_Number = 1;
            if (U_Number > 50)
                U_Number = 50;

            if (V_Number <= 0)
                V_Number = 1;
            if (V_Number > 50)
                V_Number = 50;

            for (int u = 0; u < U_Number; u++)
            {
                for (int v = 0; v < V_Number; v++)
                {
                    // Points sit at cell centres. For u = 0 and U_Number = 4 the fraction is 1/8
                    // of the span from Min.U.
                    double UCoordinate = (m_UVBox.Max.U - m_UVBox.Min.U) * (2 * u + 1) / (2 * U_Number) + m_UVBox.Min.U;
                    double VCoordinate = (m_UVBox.Max.V - m_UVBox.Min.V) * (2 * v + 1) / (2 * V_Number) + m_UVBox.Min.V;
                    UV uv = new UV(UCoordinate, VCoordinate);
                    // Centres outside the trimmed face, such as in holes or beyond the face edges,
                    // are skipped.
                    if (face.IsInside(uv))
                    {
                        CalculationPoint cp = addCalculationPointByFace(face, uv);
                        calPts.Add(cp);
                        uvs.Add(uv);
                    }
                }
            }

            // If no cell centre lies inside, such as on a thin face, up to eight probes near the
            // corners and edge midpoints are tried at 0.1%, 50% and 99.9% of the span. The list
            // can still end up empty.
            if (calPts.Count <= 0)
            {
                double dCoordinateU = (m_UVBox.Max.U - m_UVBox.Min.U) * 0.001 + m_UVBox.Min.U;
                double dCoordinateV = (m_UVBox.Max.V - m_UVBox.Min.V) * 0.001 + m_UVBox.Min.V;
                UV uv = new UV(dCoordinateU, dCoordinateV);
                if (face.IsInside(uv))
                {
                    CalculationPoint cp = addCalculationPointByFace(face, uv);
                    calPts.Add(cp);
                    uvs.Add(uv);
                }
                
                dCoordinateU = (m_UVBox.Max.U - m_UVBox.Min.U) * 0.999 + m_UVBox.Min.U;
                dCoordinateV = (m_UVBox.Max.V - m_UVBox.Min.V) * 0.999 + m_UVBox.Min.V;
                uv = new UV(dCoordinateU, dCoordinateV);
                if (face.IsInside(uv))
                {
                    CalculationPoint cp = addCalculationPointByFace(face, uv);
                    calPts.Add(cp);
                    uvs.Add(uv);
                }
                dCoordinateU = (m_UVBox.Max.U - m_UVBox.Min.U) * 0.999 + m_UVBox.Min.U;
                dCoordinateV = (m_UVBox.Max.V - m_UVBox.Min.V) * 0.001 + m_UVBox.Min.V;
                uv = new UV(dCoordinateU, dCoordinateV);
                if (face.IsInside(uv))
                {
                    CalculationPoint cp = addCalculationPointByFace(face, uv);
                    calPts.Add(cp);
                    uvs.Add(uv);
                }
                dCoordinateU = (m_UVBox.Max.U - m_UVBox.Min.U) * 0.001 + m_UVBox.Min.U;
                dCoordinateV = (m_UVBox.Max.V - m_UVBox.Min.V) * 0.999 + m_UVBox.Min.V;
                uv = new UV(dCoordinateU, dCoordinateV);
                if (face.IsInside(uv))
                {
                    CalculationPoint cp = addCalculationPointByFace(face, uv);
                    calPts.Add(cp);
                    uvs.Add(uv);
                }
                dCoordinateU = (m_UVBox.Max.U - m_UVBox.Min.U) * 0.5 + m_UVBox.Min.U;
                dCoordinateV = (m_UVBox.Max.V - m_UVBox.Min.V) * 0.001 + m_UVBox.Min.V;
                uv = new UV(dCoordinateU, dCoordinateV);
                if (face.IsInside(uv))
                {
                    CalculationPoint cp = addCalculationPointByFace(face, uv);
                    calPts.Add(cp);
                    uvs.Add(uv);
                }
                dCoordinateU = (m_UVBox.Max.U - m_UVBox.Min.U) * 0.5 + m_UVBox.Min.U;
                dCoordinateV = (m_UVBox.Max.V - m_UVBox.Min.V) * 0.999 + m_UVBox.Min.V;
                uv = new UV(dCoordinateU, dCoordinateV);
                if (face.IsInside(uv))
                {
                    CalculationPoint cp = addCalculationPointByFace(face, uv);
                    calPts.Add(cp);
                    uvs.Add(uv);
                }
                dCoordinateU = (m_UVBox.Max.U - m_UVBox.Min.U) * 0.001 + m_UVBox.Min.U;
                dCoordinateV = (m_UVBox.Max.V - m_UVBox.Min.V) * 0.5 + m_UVBox.Min.V;
                uv = new UV(dCoordinateU, dCoordinateV);
                if (face.IsInside(uv))
                {
                    CalculationPoint cp = addCalculationPointByFace(face, uv);
                    calPts.Add(cp);
                    uvs.Add(uv);
                }
                dCoordinateU = (m_UVBox.Max.U - m_UVBox.Min.U) * 0.999 + m_UVBox.Min.U;
                dCoordinateV = (m_UVBox.Max.V - m_UVBox.Min.V) * 0.5 + m_UVBox.Min.V;
                uv = new UV(dCoordinateU, dCoordinateV);
                if (face.IsInside(uv))
                {
                    CalculationPoint cp = addCalculationPointByFace(face, uv);
                    calPts.Add(cp);
                    uvs.Add(uv);
                }
            }
            // The points and their UVs are stored in parallel lists, in the same order.
            m_nComplexity = nComplexity;
            m_CalComplexityCPs = calPts;
            m_CalComplexityUVs = uvs;
            return calPts;
        }

        /// <summary>
        /// Reset the calculation point collection.
        /// </summary>
        /// 
        /// <returns>A list of calculation points.</returns>
        public List<CalculationPoint> ResetCalculationPoints()
        {
            // The current complexity is kept, and -1 forces a rebuild through the cache check.
            int complexity = m_nComplexity;
            m_nComplexity = -1;
            return GetCalculationPoints(complexity);
        }

        /// <summary>
        /// Returns the calculation point uv list associated to a given complexity.
        /// </summary>
        /// 
        /// <param name="nComplexity"> Complexity value </param>
        /// <returns>A list of uv coordinates.</returns>
        public List<UV> GetCalculationPointUVs(int nComplexity)
        {
            // The argument is ignored; this returns the UVs from the last GetCalculationPoints
            // call, or null if there was none.
            return m_CalComplexityUVs;
        }

        /// <summary>
        /// Reset associated calculation points.
        /// </summary>
        public void Reset()
        {
            // The points are disposed and the lists emptied, and the complexity is forgotten, so a
            // later call builds the points again.
            if (m_nComplexity == -1 || m_CalComplexityCPs == null)
                return;
            foreach (CalculationPoint cp in m_CalComplexityCPs)
            {
                cp.Dispose();
            }
            m_CalComplexityCPs.Clear();
            m_CalComplexityUVs.Clear();
            m_nComplexity = -1;
        }
        
        /// <summary>
        /// The method calculates the maximum distance of a pair of points of the 'Face' object.
        /// The result of this method may be used to check if the calculationPoint distance is too big.
        /// </summary>
        /// 
        /// <returns>The maximum distance.</returns>
        public double GetMaxCalculationPtDist()
        {
            double ret = double.MinValue;         
            Autodesk.Revit.DB.Face face = m_Face;
            BoundingBoxUV uvBox = face.GetBoundingBox();
            UV uv1 = uvBox.Min;
            XYZ xyz1 = face.Evaluate(uv1);
            UV uv2 = new UV(uvBox.Min.U, uvBox.Max.V);
            XYZ xyz2 = face.Evaluate(uv2);
            UV uv3 = new UV(uvBox.Max.U, uvBox.Min.V);
            XYZ xyz3 = face.Evaluate(uv3);
            UV uv4 = uvBox.Max;
            XYZ xyz4 = face.Evaluate(uv4);

            // The longer of the two model-space diagonals between opposite UV corners is used.
            double diagonal1 = xyz1.DistanceTo(xyz4);
            double diagonal2 = xyz3.DistanceTo(xyz2);

            ret = diagonal1 > diagonal2 ? diagonal1 : diagonal2;

            // Dividing by about √2 turns a square's diagonal into its side; a diagonal of 14.14
            // gives 10.
            return ret / 1.414;
        }

        /// <summary>
        /// The method provides a calculation point.
        /// </summary>
        /// 
        /// <returns>A calculation point.</returns>
        private CalculationPoint addCalculationPointByFace(Autodesk.Revit.DB.Face face, UV uv)
        {
            XYZ normal = face.ComputeNormal(uv);
            Point3D direction = new Point3D((float)normal[0], (float)normal[1], (float)normal[2]);

            // The origin is offset 0.1 along the normal so that the point lies off the surface.
            XYZ point = face.Evaluate(uv) + normal * 0.1;
            Point3D origin = new Point3D((float)point[0], (float)point[1], (float)point[2]);

            return new CalculationPoint(origin, direction);
        }

        /// <summary>
        /// Get Face from reference.
        /// </summary>
        private Autodesk.Revit.DB.Face m_Face
        {
            // The face is resolved from the reference each time it is read, so it follows the
            // active document and returns null when the reference no longer resolves.
            get
            {
                Document doc = ExtComCall.ActiveDocument;
                if (doc == null)
                    return null;

                Element elem = doc.GetElement(m_FaceRef);
                if (elem == null || null == elem.GetGeometryObjectFromReference(m_FaceRef))
                    return null;

                return elem.GetGeometryObjectFromReference(m_FaceRef) as Autodesk.Revit.DB.Face;
            }
            set
            {
                if (null == value)
                    return;
                m_FaceRef = value.Reference;
            }
        }
        /// <summary>
        /// Saved Calculation Point Mgr.
        /// </summary>
        private CalculationPointMgr m_CPM;

        /// <summary>
        /// Reference of this Face.
        /// </summary>
        private Reference m_FaceRef;

        /// <summary>
        /// UVbox of this Face.
        /// </summary>
        private BoundingBoxUV m_UVBox;

        /// <summary>
        /// Complexity value of calculation points.
        /// </summary>
        private int m_nComplexity = -1;

        /// <summary>
        /// calculation points' interval table.
        /// </summary>
        private Dictionary<int, double> m_CalculationPtDistTable;

        /// <summary>
        /// The calculation points with given complexities.
        /// </summary>
        private List<Autodesk.Ecotect.EcotectAPI.CalculationPoint> m_CalComplexityCPs;

        /// <summary>
        /// The 2D points on surface of the given complexities.
        /// </summary>
        private List<UV> m_CalComplexityUVs;
    }
}
