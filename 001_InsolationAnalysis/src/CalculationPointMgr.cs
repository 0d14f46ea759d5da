/*
 * Caches one FaceCalculationNodes per face reference and forwards per-face requests to it:
 * calculation points, their UV positions, distance tables and resets. A face is registered only
 * once, and only when its reference resolves to a Face. Queries for unregistered faces return an
 * empty list or -1.0 instead of failing. Reset and removal clear each node before dropping it.
 */
#region Header
using Autodesk.Ecotect.EcotectAPI;
using Autodesk.Revit.DB;

using System.Collections.Generic;
#endregion
#region Namespaces
#endregion

namespace InsolationAnalysis
{
	public class CalculationPointMgr
	{
		private Dictionary<Autodesk.Revit.DB.Reference, FaceCalculationNodes> m_faceCalculationNodesDict;

		public CalculationPointMgr()
		{
			m_faceCalculationNodesDict = new Dictionary<Autodesk.Revit.DB.Reference, FaceCalculationNodes>();
		}

		/// <summary>
		/// Does nothing if the face is already registered or if the reference does not resolve to a
		/// Face.
		/// </summary>
		public void AddFacesCalculationNode(Autodesk.Revit.DB.Reference faceRef, Document doc)
		{
			if (!m_faceCalculationNodesDict.ContainsKey(faceRef))
			{
				ElementId eleId = faceRef.ElementId;
				Element ele = doc.GetElement(eleId);
				Autodesk.Revit.DB.Face face = ele.GetGeometryObjectFromReference(faceRef) as Autodesk.Revit.DB.Face;
				if (null != face)
				{
					FaceCalculationNodes faceCalcNode = new FaceCalculationNodes();
					// The node receives this manager, which links it back to the cache.
					faceCalcNode.Initialize(this, faceRef);
					m_faceCalculationNodesDict[faceRef] = faceCalcNode;
				}
			}
		}

		/// <summary>
		/// -1.0 marks a face that is not registered.
		/// </summary>
		public double GetMaxCalculationPtDist(Autodesk.Revit.DB.Reference faceRef)
		{
			if (m_faceCalculationNodesDict.ContainsKey(faceRef))
			{
				return m_faceCalculationNodesDict[faceRef].GetMaxCalculationPtDist();
			}
			return -1.0;
		}

		public void SetCalculationPtDistTable(Autodesk.Revit.DB.Reference faceRef, Dictionary<int, double> calculationPtDistTable)
		{
			if (m_faceCalculationNodesDict.ContainsKey(faceRef))
			{
				m_faceCalculationNodesDict[faceRef].SetCalculationPtDistTable(calculationPtDistTable);
			}
		}

		public void RemoveFacesCalculationNode(Autodesk.Revit.DB.Reference faceRef)
		{
			if (m_faceCalculationNodesDict.ContainsKey(faceRef))
			{
				m_faceCalculationNodesDict[faceRef].Reset();
				m_faceCalculationNodesDict.Remove(faceRef);
			}
		}

		/// <summary>
		/// Keeps the node registered and only resets its points, unlike RemoveFacesCalculationNode.
		/// </summary>
		public void ResetFaceCalculationNode(Autodesk.Revit.DB.Reference faceRef)
		{
			if (m_faceCalculationNodesDict.ContainsKey(faceRef))
			{
				FaceCalculationNodes fcNode = m_faceCalculationNodesDict[faceRef];
				fcNode.ResetCalculationPoints();
			}
		}

		public List<CalculationPoint> GetCalculationPoints(Autodesk.Revit.DB.Reference faceRef, int nComplexity)
		{
			if (m_faceCalculationNodesDict.ContainsKey(faceRef))
			{
				FaceCalculationNodes fcNode = m_faceCalculationNodesDict[faceRef];
				return fcNode.GetCalculationPoints(nComplexity);
			}
			return new List<CalculationPoint>();
		}

		/// <summary>
		/// Wraps each of the face's points in a new PVCalculationPoint built with the given
		/// setting; the points come from the same node as in GetCalculationPoints.
		/// </summary>
		public List<PVCalculationPoint> GetPVCalculationPoints(Autodesk.Revit.DB.Reference faceRef, int nComplexity, CalculationSetting calcSetting)
		{
			if (m_faceCalculationNodesDict.ContainsKey(faceRef))
			{
				FaceCalculationNodes fcNode = m_faceCalculationNodesDict[faceRef];
				List<CalculationPoint> calcPoints = fcNode.GetCalculationPoints(nComplexity);
				List<PVCalculationPoint> pvCalcPoints = new List<PVCalculationPoint>();
				foreach (CalculationPoint calcPoint in calcPoints)
				{
					PVCalculationPoint pvCalcPoint = new PVCalculationPoint(calcPoint, calcSetting);
					pvCalcPoints.Add(pvCalcPoint);
				}
				return pvCalcPoints;
			}
			return new List<PVCalculationPoint>();
		}

		public List<UV> GetCalculationPointUVs(Autodesk.Revit.DB.Reference faceRef, int nComplexity)
		{
			if (m_faceCalculationNodesDict.ContainsKey(faceRef))
			{
				FaceCalculationNodes fcNode = m_faceCalculationNodesDict[faceRef];
				return fcNode.GetCalculationPointUVs(nComplexity);
			}
			return new List<UV>();
		}

		public void Reset()
		{
			foreach (KeyValuePair<Autodesk.Revit.DB.Reference, FaceCalculationNodes> pair in m_faceCalculationNodesDict)
			{
				pair.Value.Reset();
			}

			m_faceCalculationNodesDict.Clear();
		}

		/// <summary>
		/// True once any face is registered, whether or not points were calculated.
		/// </summary>
		public bool HasAnalysisData()
		{
			return (m_faceCalculationNodesDict.Count > 0);
		}
	}
}
