/*
 * Adds numbered insolation and ID parameters to curtain panel families, then writes each panel's
 * averaged analysis result back into them. PrepareToModifyCurtainPanelGeom opens each panel family
 * that is not in-place for editing. It binds the seed tiles' "insolationData" and "panelID"
 * parameters to new family parameters and records the edited family documents in a static list.
 * DriveResultsToModifyCurtainPanelGeom reads that list, so the prepare step comes first. It loads
 * the families back, derives a search radius from the largest panel edge, averages the calculation
 * point results near each panel and stores the average through SetParamVal.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Ecotect.EcotectAPI;
using Autodesk.Revit.DB.Analysis;

namespace InsolationAnalysis
{
    /// <summary>
    ///  DriveCurtainPanelGeometry is the model class which prepares the curtain panel family to modify the geometry and 
    ///  drives the results of the analysis for curtain panel.
    /// </summary>
    public partial class DriveCurtainPanelGeometry
    {
        /// <summary>
        /// The updated model for the InsolationAnalysis program.
        /// </summary>
        /// The data collected for the analysis packages will be stored here.
        private InsolationAnalysisModel m_model;

        /// <summary>
        /// The Revit view on which the analysis is run.
        /// </summary>
        private View m_activeView;

        /// <summary>
        /// The SunAndShadowSetting currently in use by the current Revit view.
        /// </summary>
        private SunAndShadowSettings m_currentSaSS;

        /// <summary>
        /// The field separator to be used, context-dependent.
        /// </summary>
        private string m_CSVFieldSeparator = ",";

        /// <summary>
        /// Shared by every instance of the class. PrepareToModifyCurtainPanelGeom adds each edited
        /// family document once, guarded by a Contains check, and
        /// DriveResultsToModifyCurtainPanelGeom loads every entry into the project. Nothing in this
        /// class removes entries.
        /// </summary>
        private static  List<Document> famToLoadDocs = new List<Document>();


        /// <param name="activeView">
        /// The Revit view on which the analysis is run.
        /// </param>
        public DriveCurtainPanelGeometry(View activeView)
        {
            // The singleton gives this class the same analysis package, face manager and
            // calculation point manager that the rest of the program fills.
            m_model = Singleton<InsolationAnalysisModel>.GetInstance();

            m_activeView = activeView;

            m_currentSaSS = m_activeView.SunAndShadowSettings;

            // determine CSV field separator based on current culture
            System.Globalization.CultureInfo.CurrentCulture.ClearCachedData();
            // A culture whose decimal separator is a comma gets ";" so numbers and fields stay
            // apart. For example, a culture writing 1,5 gets "1,5;2,0", while one writing 1.5 gets
            // "1.5,2.0". ClearCachedData first makes CurrentCulture reread the current system
            // settings.
            m_CSVFieldSeparator =
                System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.Trim().Equals(",") ? ";" : ",";
        }

        #region Public Method
        /// <summary>
        /// Works in two loops. The outer loop walks the panel instances in the view's document; the
        /// inner one walks each divided surface of every form in an edited family. Each seed tile
        /// with an "insolationData" parameter gets a pair of family parameters numbered by j.
        /// </summary>
        public void PrepareToModifyCurtainPanelGeom()
        {
            //default edge length for panels 
            Random rnd = new Random();
            // j is the numeric suffix for the parameter names, starting at a random 0–999.
            // Starting at 417, the first tile gets "Insolation417" and "ID417", the next
            // "Insolation418" and "ID418".
            int j = rnd.Next(1000);
            // Initial value written to every new insolation parameter before any results exist.
            double minimumEdgeLength = 1.0;
    

            Document doc = null;
            
             IEnumerable<FamilyInstance> FamilyInstances = from pair in
                                                               (from Element elem in new FilteredElementCollector(m_activeView.Document)
                                                                                     .OfClass(typeof(FamilyInstance))
                                                                                     .OfCategory(BuiltInCategory.OST_CurtainWallPanels)
                                                                select new { elem, type = elem as FamilyInstance })
                                                               select pair.type;
            foreach (FamilyInstance familyInstance in FamilyInstances)
            {
                Family family = familyInstance.Symbol.Family;

                // In-place families cannot be opened with EditFamily, and families owned by the
                // active view are left alone. Every other family is opened once per matching panel
                // instance, so a shared family is edited again for each instance.
                if (!family.IsInPlace
                    && family.OwnerViewId != m_activeView.Id)
                {
                    doc = m_activeView.Document.EditFamily(family);
                    // Parameter edits must happen inside a transaction on the family document, not
                    // on the project.
                    using (Transaction addCurveTransaction = new Transaction(doc, "Document"))
                    {
                        addCurveTransaction.Start();

                        IEnumerable<Form> forms = from pair in
                                                      (from Element elem in new FilteredElementCollector(doc)
                                                                            .OfClass(typeof(Form))
                                                       select new { elem, type = elem as Form })
                                                  select pair.type;

                        foreach (Form item in forms)
                        {
                            // A form can host several divided surfaces, one per referenced face,
                            // so each reference is resolved separately.
                            IList<Reference> referencesWithDividedSurfaces = DividedSurface.GetReferencesWithDividedSurfaces(item);
                            foreach (Reference reference in referencesWithDividedSurfaces)
                            {
                                DividedSurface dividedSurface = DividedSurface.GetDividedSurfaceForReference(doc, reference);

                               
                                if (dividedSurface != null)
                                {
                                    
                                    // One GridNode is reused: its U and V indices are overwritten
                                    // for every cell of the grid.
                                    GridNode gridNode = new GridNode();
                                    for (int u = 0; u < dividedSurface.NumberOfUGridlines; u++)
                                    {
                                        gridNode.UIndex = u;

                                        for (int v = 0; v < dividedSurface.NumberOfVGridlines; v++)
                                        {
                                            gridNode.VIndex = v;

                                            // Only seed nodes carry a tile; the tile at index 0 of
                                            // that node is the one whose parameters get bound.
                                            if (dividedSurface.IsSeedNode(gridNode))
                                            {
                                                FamilyInstance gridNodeTile = dividedSurface.GetTileFamilyInstance(gridNode, 0);
                                                if (gridNodeTile != null)
                                                {
                                                    Parameter insolationDataParam = gridNodeTile.LookupParameter("insolationData");
                                                    Parameter panelIDParam = gridNodeTile.LookupParameter("panelID");
                                                    if (insolationDataParam != null)
                                                    {
                                                        // The edited family documents are kept in a static
                                                        // field so that DriveResultsToModifyCurtainPanelGeom
                                                        // can load them into the project later, even from
                                                        // another instance of this class.
                                                        if (!famToLoadDocs.Contains(doc))
                                                            famToLoadDocs.Add(doc);
                                                        FamilyParameter param = null;
                                                        // An existing parameter with the same name is
                                                        // reused, so running again with a colliding j does
                                                        // not fail on a duplicate name.
                                                        if (doc.FamilyManager.get_Parameter("Insolation" + j.ToString()) == null)
                                                        {
                                                            param = doc.FamilyManager.AddParameter("Insolation" + j.ToString(),
                                                                                                               new ForgeTypeId(),
                                                                                                               SpecTypeId.Number,
                                                                                                               false);
                                                        }
                                                        else
                                                        {
                                                            param = doc.FamilyManager.get_Parameter("Insolation" + j.ToString());
                                                        }
                                                        // Values can only be set when the family has a
                                                        // current type, so one named "Type 1" is created if
                                                        // none exists.
                                                        if (doc.FamilyManager.Types.Size == 0)
                                                        {
                                                            doc.FamilyManager.NewType("Type 1");
                                                        }
                                                        // Binding makes the tile's own "insolationData"
                                                        // follow the family parameter. It is set to
                                                        // minimumEdgeLength and then turned into an instance
                                                        // parameter so each panel can hold its own value.
                                                        doc.FamilyManager.AssociateElementParameterToFamilyParameter(insolationDataParam, param);
                                                        doc.FamilyManager.Set(param, minimumEdgeLength);
                                                        doc.FamilyManager.MakeInstance(param);

                                                        if (panelIDParam != null)
                                                        {
                                                            // add panel ID
                                                            FamilyParameter panelIDFamilyParam = null;
                                                            if (doc.FamilyManager.get_Parameter("ID" + j.ToString()) == null)
                                                            {
                                                                panelIDFamilyParam = doc.FamilyManager.AddParameter("ID" + j.ToString(),
                                                                                                                   new ForgeTypeId(),
                                                                                                                   SpecTypeId.String.Text,
                                                                                                                   false);
                                                            }
                                                            else
                                                            {
                                                                panelIDFamilyParam = doc.FamilyManager.get_Parameter("ID" + j.ToString());
                                                            }
                                                            if (doc.FamilyManager.Types.Size == 0)
                                                            {
                                                                doc.FamilyManager.NewType("Type 1");
                                                            }
                                                            doc.FamilyManager.AssociateElementParameterToFamilyParameter(panelIDParam, panelIDFamilyParam);
                                                            // The panel's ID parameter stores the name of its
                                                            // insolation parameter, e.g. "Insolation417".
                                                            // DriveResultsToModifyCurtainPanelGeom reads that
                                                            // text from "panelID" to know which parameter to
                                                            // write.
                                                            doc.FamilyManager.Set(panelIDFamilyParam, "Insolation" + j.ToString());
                                                            doc.FamilyManager.MakeInstance(panelIDFamilyParam);
                                                        }

                                                        // increment index by 1 - must be unique for each parameter
                                                        j = j + 1;
                                                    }
                                                }

                                            }
                                        }
                                    }

                                }
                            }
                        }

                        // Committing keeps the new parameters in the family document, which stays
                        // in famToLoadDocs until loaded.
                        addCurveTransaction.Commit();
                    }
                }
            }
        }


        /// <summary>
        /// All work happens in one project transaction: load the families, size the search radius,
        /// collect point results per panel, then write the averages. The radius comes from panel
        /// edges, and results are gathered from every analysed face the model manager lists for
        /// this view.
        /// </summary>
        public void DriveResultsToModifyCurtainPanelGeom()
        {
            List<UV> calcPointUVs = null;
            List<CalculationPoint> calcPts = null;
            SpatialFieldManager sfm = null;
            double convertUnitsMultiplier = 0.0;
            using (Transaction transaction = new Transaction(m_activeView.Document, "Document1"))
            {
                transaction.Start();

                // The families are loaded back into the project before any values are written, so
                // panel instances carry the newly added parameters. Regenerate then refreshes the
                // model with them.
                foreach (Document famToLoadDoc in famToLoadDocs)
                {
                    // Each edited family is loaded into the active view's document; Regenerate
                    // afterwards brings the panel instances up to date with the loaded families.
                    famToLoadDoc.LoadFamily(m_activeView.Document);
                }
                m_activeView.Document.Regenerate();

                List<FamilyInstance> fams = GetElements<FamilyInstance>();
                List<FamilyInstance> famPanels = new List<FamilyInstance>();
                foreach (FamilyInstance fam in fams)
                {
                    // Only instances that are Revit Panel objects are kept; other family instances
                    // are skipped.
                    Panel panel = fam as Panel;
                    if (panel != null)
                    {
                        famPanels.Add(fam);
                    }
                }
                //Get the biggest edgelength within the active View        
                double computedMaxEdgeLength = 0;
                List<double> computedEdgeLengths = new List<double>();
                foreach (FamilyInstance familyInstance in famPanels)
                {
                    Panel panel = familyInstance as Panel;
                    // GetEdges returns every edge loop of every face of the panel's solid. Loops
                    // with at least three edges get their own largest length measured; for smaller
                    // loops the previous value is added again.
                    List<EdgeArray> ea = GetEdges(panel);
                    foreach(EdgeArray e in ea)
                    {
                        if (e.Size >= 3) {
                            computedMaxEdgeLength = GetLargestEdgeLength(e);
                        }
                        computedEdgeLengths.Add(computedMaxEdgeLength);

                    }                   
                }
                // With no panel edges collected, no point is near a panel.
                double maxEdgeLength = computedEdgeLengths.Count > 0 ? computedEdgeLengths.Max() : 0;

                List<Face> fceLs = new List<Face>();
                
                Dictionary<ElementId,List<double>> ElementIdValues = new Dictionary<ElementId, List<double>>();
                // Faces selected for analysis are stored per view, keyed by the view's UniqueId.
                IList<Reference> facesForAnalysis = m_model.AnalyzeFacesMgr.GetViewAnalyzeFaces(m_activeView.UniqueId);
                foreach(Reference reference in facesForAnalysis)
                {
                    if (reference != null)
                    {
                        ElementId hostId = reference.ElementId;
                        Element hostElem = m_activeView.Document.GetElement(hostId);
                        Face face = hostElem.GetGeometryObjectFromReference(reference) as Face;
                        // The points and their UVs come back in the same order, so index i of one
                        // matches index i of the other below.
                        calcPts = m_model.CalculationPointMgr.GetCalculationPoints(reference, m_model.AnalysisPackage.CalcSetting.Complexity);
                        calcPointUVs = m_model.CalculationPointMgr.GetCalculationPointUVs(reference, m_model.AnalysisPackage.CalcSetting.Complexity);

                        if (calcPts.Count != 0 && calcPointUVs.Count != 0)
                        {
                            // get analysis results for currently active element
                            sfm = SpatialFieldManager.GetSpatialFieldManager(m_activeView);
                            AnalysisResultSchema resultSchema = null;
                            try
                            {
                                int schemaIdx = m_model.AnalysisPackage.Model.VisualizationMgr.GetSchemaIndex(m_activeView);
                                resultSchema = sfm.GetResultSchema(schemaIdx);
                            }
                            catch (Exception)
                            {
                                throw;
                            }

                            // The multiplier converts raw point values into the schema's current
                            // display units.
                            convertUnitsMultiplier = DisplayEnumUtility.UnitEnumToMultiplierMap[(EnumResultUnits)resultSchema.CurrentUnits];
                            XYZ pt = new XYZ();
                            // Half the largest edge is doubled again in the test below, so the
                            // radius equals maxEdgeLength. With a largest edge of 3.0, any point
                            // within 3.0 of a panel's location counts.
                            double halfEdgeLength = maxEdgeLength / 2;
                            if(face != null)
                            {
                                
                                foreach (FamilyInstance familyInstance in famPanels)
                                {
                                    Panel panel = familyInstance as Panel;
                                    for (int i = 0; i < calcPointUVs.Count; i++)
                                    {
                                    
                                        LocationPoint locationPoint = panel.Location as LocationPoint;
                                        XYZ pointCalcPass = face.Evaluate(calcPointUVs[i]);
                                        // Straight-line distance in model coordinates between the
                                        // face point at this UV and the panel's location point.
                                        double distance = Math.Sqrt(Math.Pow(pointCalcPass.X - locationPoint.Point.X, 2.0) + Math.Pow(pointCalcPass.Y - locationPoint.Point.Y, 2.0) + Math.Pow(pointCalcPass.Z - locationPoint.Point.Z, 2.0));
                                        // A point can lie within range of several panels and is
                                        // then added to each of their lists.
                                        if (distance <= (halfEdgeLength * 2))
                                        {
                                            
                                            CalculationPoint calcPt = calcPts[i];
                                            EnumResultAccumulator currentMeasurement = (EnumResultAccumulator)sfm.CurrentMeasurement;
                                            // The value is read for the field manager's current
                                            // measurement type and scaled to display units.
                                            double measurementResult = convertUnitsMultiplier * calcPt.getValue(currentMeasurement);
                                            if (!ElementIdValues.ContainsKey(familyInstance.Id))
                                            {
                                                // A list is created only when the first value
                                                // arrives, so every list in the dictionary holds at
                                                // least one value.
                                                ElementIdValues[familyInstance.Id] = new List<double>();
                                            }
                                            ElementIdValues[familyInstance.Id].Add(measurementResult);
                                        }

                                    }
                                }
                            }
                        }
                    }


                }

                // For each panel, the dictionary is scanned for its id; keys are unique, so each
                // panel is written at most once.
                foreach (FamilyInstance familyInstance in famPanels)
                {

                    foreach (var element in ElementIdValues)
                    {

                        if (element.Key == familyInstance.Id)
                        {
                            List<double> val = element.Value;
                            double sum = 0.0;

                            for (int m = 0; m < val.Count; m++)
                            {
                                sum += val[m];
                            }
                            // Plain mean of the collected values; values 2.0, 4.0 and 6.0 give
                            // 4.0.
                            double averageInsolation = sum / val.Count;
                            // The "panelID" text names the parameter to write, as set up in
                            // PrepareToModifyCurtainPanelGeom.
                            Parameter p = familyInstance.LookupParameter("panelID");
                            string insolationParamName = p.AsString();
                            SetParamVal(insolationParamName, averageInsolation, familyInstance.Id);
                        }
                    }
                }
                transaction.Commit();
            }


        }

        /// <summary>
        /// Writes avgInsolation to the parameter named by name on the curtain panel instance panelId,
        /// if it has such a parameter.
        /// </summary>
        private void SetParamVal(string name, double avgInsolation, ElementId panelId)
        {
            // Every curtain panel instance in the document is scanned, so a call costs a pass over
            // all panels even though only one id matches.
            IEnumerable<FamilyInstance> FamilyInstances = from pair in
                                                              (from Element elem in new FilteredElementCollector(m_activeView.Document)
                                                                                    .OfClass(typeof(FamilyInstance))
                                                                                    .OfCategory(BuiltInCategory.OST_CurtainWallPanels)
                                                               select new { elem, type = elem as FamilyInstance })
                                                          select pair.type;
            foreach (FamilyInstance familyInstance in FamilyInstances)
            {

                if (familyInstance.Id == panelId && familyInstance.LookupParameter(name) != null)
                {
                    familyInstance.LookupParameter(name).Set(avgInsolation);
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns every edge loop of every face of one solid per geometry object. A solid object
        /// is used directly; for a geometry instance, the first solid in its symbol geometry is
        /// used.
        /// </summary>
        private List<EdgeArray> GetEdges(FamilyInstance familyInstance)
        {
            List<EdgeArray> edge = new List<EdgeArray>();
            Autodesk.Revit.DB.Options opt = m_activeView.Document.Application.Create.NewGeometryOptions();

            // References are computed along with the geometry.
            opt.ComputeReferences = true;

            Autodesk.Revit.DB.GeometryElement geometryElement = familyInstance.get_Geometry(opt);

            System.Collections.IEnumerator enumerator = geometryElement.GetEnumerator();

            enumerator.Reset();
            while (enumerator.MoveNext())
            {
                GeometryObject geomObj = enumerator.Current as GeometryObject;

                Solid geomSolid = null;

                if (geomObj is Solid)
                {
                    geomSolid = (Solid)geomObj;

                    if (null == geomSolid)
                        continue;
                }
                else if (geomObj is GeometryInstance)
                {
                    GeometryInstance inst = geomObj as GeometryInstance;

                    System.Collections.IEnumerator symbolEnumerator = inst.SymbolGeometry.GetEnumerator();

                    symbolEnumerator.Reset();

                    while (symbolEnumerator.MoveNext())
                    {
                        geomObj = symbolEnumerator.Current as GeometryObject;
                        geomSolid = geomObj as Solid;
                        if (null != geomSolid)
                        {
                            break;
                        }
                    }
                }

                // Objects with no solid, no faces, or a first face without edge loops add nothing
                // to the result.
                if (null == geomSolid
                    || null == geomSolid.Faces
                    || 0 >= geomSolid.Faces.Size
                    || null == geomSolid.Faces[0]
                    || null == geomSolid.Faces[0].EdgeLoops
                    || 0 >= geomSolid.Faces[0].EdgeLoops.Size)
                    continue;


                // Each face can have several loops, for example an outer boundary and holes, and
                // each loop is added as its own EdgeArray.
                foreach (Face fc in geomSolid.Faces)
                {
                    for (int j = 0; j < fc.EdgeLoops.Size; j++)
                    {
                        edge.Add(fc.EdgeLoops[j]);
                    }
                }

            }
            return edge;
        }

        /// <summary>
        /// Expects at least three edges, which the caller checks. The first three lengths, plus a
        /// fourth when present, are stored and the largest is returned; for lengths 2, 3, 2 and 3
        /// the result is 3.
        /// </summary>
        private double GetLargestEdgeLength(EdgeArray edge_ar)
        {
            double len4 = 0;
            double[] a = new double[edge_ar.Size];

            // Taken before the array is filled, so this starting value is 0 and the result is
            // never below 0.
            double edgeLength = a[0];
            Edge edge1 = edge_ar[0];
            Edge edge2 = edge_ar[1];
            Edge edge3 = edge_ar[2];
         
            double len1 = edge1.ApproximateLength;
            a[0] = len1;
            double len2 = edge2.ApproximateLength;
            a[1] = len2;
            double len3 = edge3.ApproximateLength;
            a[2] = len3;
         
            if (edge_ar.Size != 3)
            {
                if(edge_ar.Size > 3)
                {
                    Edge edge4 = edge_ar[3];
                    len4 = edge4.ApproximateLength;
                    a[3] = len4;
                }

            }

            // Slots past index 3 stay 0, so only the first four edges can raise the maximum.
            for (int i = 0; i < edge_ar.Size; i++)
            {
                if (a[i] > edgeLength)
                {
                    edgeLength = a[i];
                }
                
            }
            return edgeLength;
        }
        #endregion
    }
}
