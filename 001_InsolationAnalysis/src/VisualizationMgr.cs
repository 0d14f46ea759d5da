/*
 * Shows solar analysis results on chosen faces through Revit's Analysis Visualization Framework,
 * one spatial field manager per view. Initialize deletes any manager the view already has and
 * creates a new one whose measurement count matches the analysis type. It registers or reuses a
 * named result schema with units and measurement names, then adds each selected face as a
 * primitive. The primitive id is recorded in m_FaceDict and the reference in m_ViewReferenceDict
 * under the view's UniqueId. Update reads that bookkeeping, fetches point UVs and values from
 * CalculationPointMgr, pushes them to the primitives and rewrites the legend text, so it returns
 * false for any view Initialize has not prepared.
 */
using System;
using System.Collections.Generic;
using Autodesk.Ecotect.EcotectAPI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.Exceptions;
using InsolationAnalysis.Properties;
using System.Windows.Forms;
using View = Autodesk.Revit.DB.View;

namespace InsolationAnalysis
{
    public class VisualizationMgr
    {
        // to locate spatialFieldPrimitive according to face reference
        private Dictionary<Reference, int> m_FaceDict; 
        /// <summary>
        /// Maps a view's UniqueId to the face references registered for it, so a view's entries can
        /// be removed from the shared m_FaceDict when the view is re-initialized or cleared.
        /// </summary>
        private Dictionary<string, HashSet<Reference>> m_ViewReferenceDict;

        //to initialize spatialField
        public VisualizationMgr()
        {
            // Both maps start empty, so Update returns false for every view until Initialize has
            // added an entry for it.
            m_FaceDict = new Dictionary<Reference, int>();
            m_ViewReferenceDict = new Dictionary<string, HashSet<Reference>>();
        }

        /// <summary>
        /// Reset the spatialfiled Manager
        /// </summary>
        /// <param name="view">The input view</param>
        public void ResetSpatialFieldManager(View view)
        {
            InsolationAnalysisModel updateModel = Singleton<InsolationAnalysisModel>.GetInstance();
            // The document is not changed here; the event manager runs the
            // ResetSpatialFieldManager task for this view when the external event is handled.
            updateModel.ExternalEventMgr.Raise(ExternalEventTaskType.ResetSpatialFieldManager, view);
        }

        /// <summary>
        /// Initialize visualization on selected faces
        /// </summary>
        /// <param name="view">The active view</param>
        /// <param name="selectedObjects">Selected faces, can not be null</param>
        /// <param name="calcSetting">The CalcSetting</param>
        /// <returns>true if successful. otherwise, return false.</returns>
        public bool Initialize(View view, IList<Reference> selectedObjects, CalculationSetting calcSetting)
        {
            SpatialFieldManager sfm = SpatialFieldManager.GetSpatialFieldManager(view);
            if (null != sfm)
            {
                //Delete the curret schema cause the unit for the earlier schema could not be changed.
                try
                {
                    // The old manager is deleted and the deletion committed before a new one is
                    // created; if this throws, the exception reaches the caller and no new manager
                    // is made.
                    using (Transaction trans = new Transaction(view.Document))
                    {
                        trans.Start("Delete current AVF data");
                        view.Document.Delete(sfm.Id);
                        trans.Commit();
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }

            // GetSchemaIndex uses the same counts to recognise managers created here.
            sfm = SpatialFieldManager.CreateSpatialFieldManager(view, MeasurementCount(calcSetting.AnalysisType));
         
            string schemaName;
           
            // Custom analysis uses one schema name and every other analysis type uses the PV name;
            // the name is the key used just below to find an already registered result.
            if (calcSetting.AnalysisType == EAnalysisType.Custom)
            {
                schemaName = Resources.CustomAVFSchemaName;
            }
            else
            {
                schemaName = Resources.PVAVFSchemaName;
            }

            AnalysisResultSchema newSchema = new AnalysisResultSchema(schemaName, "Units");

            IList<int> registerResults = new List<int>();
            registerResults = sfm.GetRegisteredResults();
            // -1 means no registered result with this schema name was found; a match reuses its
            // id, otherwise RegisterResult returns the id of the newly registered schema.
            int index = -1;
            foreach (int resultId in registerResults)
            {
                if (sfm.GetResultSchema(resultId).Name == newSchema.Name)
                {
                    index = resultId;
                    break;
                }
            }

            if (index == -1)
            {
                index = sfm.RegisterResult(newSchema);
            }

            AnalysisResultSchema resultSchema = null;
            try
            {
                resultSchema = sfm.GetResultSchema(index);
            }
            catch (Exception)
            {
                throw;
            }
            
            if (calcSetting.AnalysisType == EAnalysisType.Custom)
            {
                // The multiplier list is built by walking EnumResultUnits in value order, and the
                // unit strings are paired with it by position, so (int)calcSetting.ResultUnits
                // picks the matching unit and multiplier.
                IList<string> unitStringList = DisplayEnumUtility.GetUnitEnumStrings();
                IList<double> unitMultiplierList = new List<double>();

                foreach (EnumResultUnits unitEnum in Enum.GetValues(typeof(EnumResultUnits)))
                {
                    unitMultiplierList.Add(DisplayEnumUtility.UnitEnumToMultiplierMap[unitEnum]);
                }

                try
                {
                    resultSchema.SetUnits(unitStringList, unitMultiplierList);
                    resultSchema.CurrentUnits = (int)calcSetting.ResultUnits;
                }
                catch (Exception)
                {
                    throw;
                }

                IList<string> measurementNames = new List<string>();

                // Names follow EnumResultAccumulator order, so the name count equals
                // MeasurementCount(Custom), the count the manager was created with, and
                // CurrentMeasurement = (int)accumulator selects the matching name.
                foreach (EnumResultAccumulator accumulator in Enum.GetValues(typeof(EnumResultAccumulator)))
                {
                    measurementNames.Add(DisplayEnumUtility.DataEnumToStringMap[accumulator]);
                }

                sfm.SetMeasurementNames(measurementNames);
            }
            else
            {
                IList<string> unitStringList = DisplayEnumUtility.GetUnitEnumStrings();
                IList<double> unitMultiplierList = new List<double>();

                foreach (EnumResultUnits unitEnum in Enum.GetValues(typeof(EnumResultUnits)))
                {
                    unitMultiplierList.Add(DisplayEnumUtility.UnitEnumToMultiplierMap[unitEnum]);
                }

                // The PV schema gets one extra unit, Years, with multiplier 1, appended after
                // every EnumResultUnits entry; with N unit values it sits at index N.
                unitStringList.Add(Resources.Years);
                unitMultiplierList.Add(1);

                try
                {
                    resultSchema.SetUnits(unitStringList, unitMultiplierList);
                    // When the current measurement is the sales value, Currency becomes the
                    // current unit; otherwise the unit from the settings is used.
                    if (sfm.CurrentMeasurement == (int)EnumPVResultAccumulator.SalesValue)
                    {
                        resultSchema.CurrentUnits = (int)EnumPVResultUnits.Currency;
                    }
                    else
                    {
                        resultSchema.CurrentUnits = (int)calcSetting.ResultUnits;
                    }
                }
                catch (Exception)
                {
                    throw;
                }

                IList<string> measurementNames = new List<string>();

                // PV names follow EnumPVResultAccumulator order, so their count equals
                // MeasurementCount(PV), the count the manager was created with.
                foreach (EnumPVResultAccumulator accumulator in Enum.GetValues(typeof(EnumPVResultAccumulator)))
                {
                    measurementNames.Add(DisplayEnumUtility.PVDataEnumToStringMap[accumulator]);
                }

                sfm.SetMeasurementNames(measurementNames);
            }


            // The schema edits below are written back to the manager only by the SetResultSchema
            // call at the end of this block.
            sfm.ResultsVisibleInView = true;

            //Set various properties to initial values
            resultSchema.IsVisible = true;
            resultSchema.AnalysisDisplayStyleId = view.AnalysisDisplayStyleId;
            sfm.CurrentMeasurement = (int)calcSetting.ResultAccumulator;
            // The sales value check is repeated here because CurrentMeasurement has only now been
            // set from the settings; Custom analysis never gets Currency forced.
            if (calcSetting.AnalysisType != EAnalysisType.Custom && sfm.CurrentMeasurement == (int)EnumPVResultAccumulator.SalesValue)
            {
                resultSchema.CurrentUnits = (int)EnumPVResultUnits.Currency;
            }
            // Stores the configured schema under the index found or registered above, which is the
            // index later calls rely on.
            sfm.SetResultSchema(index, resultSchema);

            string uniqueViewId = view.UniqueId;
            // When the same view is initialized again, its earlier references are removed from
            // m_FaceDict and its set is emptied, so faces from an earlier selection are no longer
            // updated.
            if (!m_ViewReferenceDict.ContainsKey(uniqueViewId))
            {
                m_ViewReferenceDict.Add(uniqueViewId, new HashSet<Reference>());
            }
            else
            {
                foreach (Reference faceRef in m_ViewReferenceDict[uniqueViewId])
                {
                    m_FaceDict.Remove(faceRef);
                }

                m_ViewReferenceDict[uniqueViewId].Clear();
            }


            // This is the HashSet stored in the map, so adding to it updates the view's entry
            // directly.
            HashSet<Reference> viewReferences = m_ViewReferenceDict[uniqueViewId];
            //Add all reference points in the FaceDictionary
            foreach (Reference faceRef in selectedObjects)
            {
                ElementId id = faceRef.ElementId;
                Element e = view.Document.GetElement(id);
                // A primitive is added only when the reference resolves to a Face; references to
                // any other geometry are skipped.
                Face face = e.GetGeometryObjectFromReference(faceRef) as Face;

                // add all planar faces to face dictionary
                if (null != face)
                {
                    try
                    {
                        // A face is recorded in both maps only if AddSpatialFieldPrimitive
                        // succeeds, so a face that throws is never updated later; the method still
                        // returns true, even when no face was added.
                        int spatialFieldPrimitiveId = sfm.AddSpatialFieldPrimitive(faceRef);
                        m_FaceDict[faceRef] = spatialFieldPrimitiveId;
                        viewReferences.Add(faceRef);
                    }
                    catch (ArgumentsInconsistentException ex)
                    {
                        ex.ToString();
                    }
                    catch (Exception ex)
                    {
                        ex.ToString();
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Update visualization for active view when input is changed
        /// </summary>
        /// <param name="activeView">active view, can not be null</param>
        /// <param name="cpm">Calculation point manager</param>
        /// <param name="calcSetting">Calculation settings</param>
        /// <returns>true if successfully, otherwise false</returns>
        public bool Update(View activeView, CalculationPointMgr cpm, CalculationSetting calcSetting)
        {
            // False is returned when the view has no manager or was never prepared by Initialize
            // in this instance.
            SpatialFieldManager sfm = SpatialFieldManager.GetSpatialFieldManager(activeView);
            if (null == sfm)
            {
                return false;
            }

            if (!m_ViewReferenceDict.ContainsKey(activeView.UniqueId))
            {
                return false;
            }

            HashSet<Reference> viewReferences = m_ViewReferenceDict[activeView.UniqueId];
            foreach (var faceRef in viewReferences)
            {
                // Only references visible in the view are recomputed; hidden faces keep the values
                // they were last given.
                if (FaceUtility.IsReferenceVisibleInView(activeView, faceRef))
                {
                    IList<UV> calcPointUVs = cpm.GetCalculationPointUVs(faceRef, calcSetting.Complexity);
                    // A null UV list stops the whole update: faces handled earlier keep their new
                    // values, the legend is not refreshed, and false is returned.
                    if (null == calcPointUVs)
                    {
                        MessageBox.Show(Resources.CantGetCalcPts, Resources.CalcError, MessageBoxButtons.OK);
                        return false;
                    }

                    IList<ValueAtPoint> ValuesAtPointUVs = new List<ValueAtPoint>();

                    // Custom analysis produces one value per EnumResultAccumulator at each point;
                    // PV produces its own three-value set.
                    if (calcSetting.AnalysisType == EAnalysisType.Custom)
                    {
                        ValuesAtPointUVs = GetPointValues(cpm, calcSetting, faceRef);
                    }
                    else
                    {
                        ValuesAtPointUVs = GetPVPointValues(cpm, calcSetting, faceRef);
                    }
                    
                    // A face with no values is skipped. Points and values are paired by position,
                    // so the i-th value list belongs to the i-th UV.
                    if (ValuesAtPointUVs.Count != 0)
                    {
                        FieldDomainPointsByUV domainPoints = new FieldDomainPointsByUV(calcPointUVs);

                        FieldValues values = new FieldValues(ValuesAtPointUVs);

                        try
                        {
                            if (m_FaceDict.ContainsKey(faceRef))
                            {
                                int spatialFieldPrimitiveId = m_FaceDict[faceRef];
                                // The schema index is looked up for each face; if the view's
                                // manager is not recognised (-1), the primitive is left unchanged.
                                int schemaIndex = GetSchemaIndex(activeView);
                                if (schemaIndex > -1)
                                    sfm.UpdateSpatialFieldPrimitive(spatialFieldPrimitiveId, domainPoints, values, schemaIndex);
                            }
                        }
                        catch (ArgumentsInconsistentException ex)
                        {
                            ex.ToString();
                        }
                        catch (InternalException ex)
                        {
                            ex.ToString();
                        }
                        catch (Exception ex)
                        {
                            ex.ToString();
                        }
                    }
                }
            }

            // The legend description is rewritten once after all faces, whether or not any
            // primitive was updated.
            UpdateLegendDescription(activeView, sfm);

            return true;
        }

        /// <summary>
        /// Return the Value at Points for a specific face
        /// </summary>
        /// <param name="cpm">Calculation point manager</param>
        /// <param name="calcSetting">Calculation settings</param>
        /// <param name="reference">The face reference</param>
        /// <returns>A list value at point</returns>
        private static IList<ValueAtPoint> GetPointValues(CalculationPointMgr cpm, CalculationSetting calcSetting, Reference reference)
        {
            float pointValue = 0.0f;
            IList<ValueAtPoint> pointValues = new List<ValueAtPoint>();

            // Each calculation point yields one ValueAtPoint, in the order returned by the point
            // manager.
            List<CalculationPoint> calcPoints = cpm.GetCalculationPoints(reference, calcSetting.Complexity);

            foreach (var calcPoint in calcPoints)
            {
                IList<double> analysisResultValues = new List<double>();
                // store all data which is used in visualization
                if (null != calcPoint && calcPoint.hasValidValue())
                {

                    foreach (EnumResultAccumulator accumulator in Enum.GetValues(typeof(EnumResultAccumulator)))
                    {
                        pointValue = calcPoint.getValue(accumulator);
                        analysisResultValues.Add(pointValue);
                    }

                }

                pointValues.Add(new ValueAtPoint(analysisResultValues));
            }

            return pointValues;
        }

        /// <summary>
        /// Return the PV Value at Points for a specific face
        /// </summary>
        /// <param name="cpm">Calculation point manager</param>
        /// <param name="calcSetting">Calculation settings</param>
        /// <param name="reference">The face reference</param>
        /// <returns>A list value at point</returns>
        private static IList<ValueAtPoint> GetPVPointValues(CalculationPointMgr cpm, CalculationSetting calcSetting, Reference reference)
        {
            double doubleValue = 0.0;
            IList<ValueAtPoint> pointValues = new List<ValueAtPoint>();

            // Each valid PV point yields three values in this order: insolation, PV energy and
            // payback years.
            List<PVCalculationPoint> calcPoints = cpm.GetPVCalculationPoints(reference, calcSetting.Complexity, calcSetting);

            foreach (var calcPoint in calcPoints)
            {
                IList<double> analysisResultValues = new List<double>();
                // store all data which is used in visualization
                if (null != calcPoint && calcPoint.hasValidValue())
                {
                    doubleValue = calcPoint.getValue(EnumResultAccumulator.Insolation);
                    analysisResultValues.Add(doubleValue);
                    doubleValue = calcPoint.getPVEnergy();
                    analysisResultValues.Add(doubleValue);
                    doubleValue = calcPoint.getPaybackYears();
                    // Payback years are capped at 50; for example 73.2 is stored as 50 and 12.5
                    // stays 12.5.
                    if (doubleValue > 50)
                    {
                        doubleValue = 50;
                    }
                    analysisResultValues.Add(doubleValue);

                }

                // Null or invalid points add an empty value list, as in GetPointValues, so
                // positions stay aligned with the UVs.
                pointValues.Add(new ValueAtPoint(analysisResultValues));
            }

            return pointValues;
        }

        /// <summary>
        /// Change the accumulator and unit for SPF
        /// </summary>
        /// <param name="activeView">The active view</param>
        /// <param name="accumulator">The new accumulator</param>
        public void ChangeVizData(View activeView, EnumResultAccumulator accumulator, EAnalysisType analysisType, EnumResultUnits unit)
        {
            SpatialFieldManager sfm = SpatialFieldManager.GetSpatialFieldManager(activeView);
            if (null != sfm)
            {
                // The measurement is switched first, because the unit choice below depends on the
                // new measurement.
                sfm.CurrentMeasurement = (int)accumulator;
                int index = GetSchemaIndex(activeView);
                if (index > -1)
                {
                    AnalysisResultSchema resultSchema = sfm.GetResultSchema(index);
                    // For PV the sales value measurement forces Currency and returns. Otherwise
                    // units change only if they are currently Currency; for example, leaving the
                    // sales value for another PV measurement replaces Currency with the given
                    // unit, while any other unit is left as it is.
                    if (analysisType == EAnalysisType.PV && sfm.CurrentMeasurement == (int)EnumPVResultAccumulator.SalesValue)
                    {
                        resultSchema.CurrentUnits = (int)EnumPVResultUnits.Currency;
                        sfm.SetResultSchema(index, resultSchema);
                        return;

                    }
                    else if (resultSchema.CurrentUnits == (int)EnumPVResultUnits.Currency)
                    {
                        resultSchema.CurrentUnits = (int)unit;
                        sfm.SetResultSchema(index, resultSchema);
                    }

                    
                }
            }
        }

        /// <summary>
        /// Change the unit for visualization
        /// </summary>
        /// <param name="activeView">The active view</param>
        /// <param name="unit">The new unit</param>
        public void ChangeVizUnit(View activeView, EnumResultUnits unit)
        {
            SpatialFieldManager sfm = SpatialFieldManager.GetSpatialFieldManager(activeView);
            if (null != sfm)
            {
                // Nothing changes when the view has no manager or its manager is not recognised by
                // GetSchemaIndex.
                int index = GetSchemaIndex(activeView);
                if (index > -1)
                {
                    AnalysisResultSchema resultSchema = sfm.GetResultSchema(index);
                    resultSchema.CurrentUnits = (int)unit;
                    sfm.SetResultSchema(index, resultSchema);
                }
            }
        }

        /// <summary>
        /// Change the display style for visualization
        /// </summary>
        /// <param name="activeView">The active view</param>
        /// <param name="styleId">The new style</param>
        public void ChangeDisplayStyle(View activeView, ElementId styleId)
        {
            SpatialFieldManager sfm = SpatialFieldManager.GetSpatialFieldManager(activeView);
            if (null != sfm)
            {

                // Only the schema's display style is replaced; measurement and units are left as
                // they are.
                int index = GetSchemaIndex(activeView);
                if (index > -1)
                {
                    AnalysisResultSchema resultSchema = sfm.GetResultSchema(index);
                    resultSchema.AnalysisDisplayStyleId = styleId;
                    sfm.SetResultSchema(index, resultSchema);
                }
            }
        }

        /// <summary>
        /// Add default analysis display style
        /// </summary>
        /// <param name="activeView">The active view</param>
        public void AddDefaultAnalysisDisplayStyles(View activeView, int studyType)
        {
            // We support the analysis visualization with the existing colored surface.
            ElementId allAnalysisDisplayStyleId = activeView.AnalysisDisplayStyleId;

            //If there is none AnalysisDisplayStyle in this document, we will create AnalysisDisplayStyle called "SolarAnalysisDefault"
            ElementId selectedAnalysisDisplayStyleId = AnalysisDisplayStyle.FindByName(activeView.Document, Resources.AVFStyle_SolarAnalysisDefault);
            // Each named default style is created only when no style with that name exists, so
            // repeated calls reuse the styles instead of adding duplicates; both are ensured
            // whatever the study type.
            if (ElementId.InvalidElementId == selectedAnalysisDisplayStyleId)
            {
                AnalysisDisplayColoredSurfaceSettings COSSettings = new AnalysisDisplayColoredSurfaceSettings();
                COSSettings.ShowGridLines = false;

                AnalysisDisplayColorSettings colorSettings = new AnalysisDisplayColorSettings();
                // The solar default blends from the min colour through one intermediate colour to
                // the max colour, with the grid lines hidden and the legend shown.
                colorSettings.MaxColor = new Color(255, 255, 0);
                colorSettings.MinColor = new Color(0, 0, 255);
                IList<AnalysisDisplayColorEntry> intermediateColors = new List<AnalysisDisplayColorEntry>();
                intermediateColors.Add(new AnalysisDisplayColorEntry(new Color(255, 0, 0)));
                colorSettings.SetIntermediateColors(intermediateColors);

                AnalysisDisplayLegendSettings legendSettings = new AnalysisDisplayLegendSettings();
                legendSettings.ShowLegend = true;

                AnalysisDisplayStyle newAnalysisDisplayStyle = AnalysisDisplayStyle.CreateAnalysisDisplayStyle(activeView.Document,
                    Resources.AVFStyle_SolarAnalysisDefault,
                    COSSettings,
                    colorSettings,
                    legendSettings);

                selectedAnalysisDisplayStyleId = newAnalysisDisplayStyle.Id;
            }

            //If there is none AnalysisDisplayStyle in this document, we will create AnalysisDisplayStyle called "SolarAnalysisPVDefault"
            ElementId selectedAnalysisDisplayStyleIdPV = AnalysisDisplayStyle.FindByName(activeView.Document, Resources.AVFStyle_SolarAnalysisPVDefault);
            if (ElementId.InvalidElementId == selectedAnalysisDisplayStyleIdPV)
            {
                AnalysisDisplayColoredSurfaceSettings COSSettings = new AnalysisDisplayColoredSurfaceSettings();
                COSSettings.ShowGridLines = false;

                AnalysisDisplayColorSettings colorSettings = new AnalysisDisplayColorSettings();
                colorSettings.MaxColor = new Color(255, 255, 50);
                colorSettings.MinColor = new Color(136, 128, 128);
                IList<AnalysisDisplayColorEntry> intermediateColors = new List<AnalysisDisplayColorEntry>();
                // The PV default places some intermediate colours at explicit values; the middle
                // entry has no value.
                intermediateColors.Add(new AnalysisDisplayColorEntry(new Color(136, 128, 128), 800000));
                intermediateColors.Add(new AnalysisDisplayColorEntry(new Color(255, 107, 64)));
                intermediateColors.Add(new AnalysisDisplayColorEntry(new Color(255, 255, 50), 1500000));
                colorSettings.SetIntermediateColors(intermediateColors);

                AnalysisDisplayLegendSettings legendSettings = new AnalysisDisplayLegendSettings();
                legendSettings.ShowLegend = true;

                AnalysisDisplayStyle newAnalysisDisplayStylePV = AnalysisDisplayStyle.CreateAnalysisDisplayStyle(activeView.Document,
                    Resources.AVFStyle_SolarAnalysisPVDefault,
                    COSSettings,
                    colorSettings,
                    legendSettings);
                selectedAnalysisDisplayStyleIdPV = newAnalysisDisplayStylePV.Id;
            }

            //If the activeView does not have AnalysisDisplayStyle, we will use the selectedAnalysisDisplayStyleId created by us.
            if (ElementId.InvalidElementId == allAnalysisDisplayStyleId)
            {
                if (studyType == (int)StudyType.Analysis)
                {
                    activeView.AnalysisDisplayStyleId = selectedAnalysisDisplayStyleId;
                }
                else
                {
                    activeView.AnalysisDisplayStyleId = selectedAnalysisDisplayStyleIdPV;
                }
            }
        }

        /// <summary>
        /// Clear the Reference and Unique Id of the view to keep them up-to-date
        /// </summary>
        /// <param name="viewId">The unique id of the view</param>
        public void ClearFaceRef(string viewId)
        {
            // An unknown view id does nothing. Afterwards Update returns false for that view until
            // Initialize runs again.
            if (m_ViewReferenceDict.ContainsKey(viewId))
            {
                HashSet<Reference> referenceSet = m_ViewReferenceDict[viewId];
                foreach (Reference faceRef in referenceSet)
                {
                    m_FaceDict.Remove(faceRef);
                }

                m_ViewReferenceDict.Remove(viewId);
            }
        }

        /// <summary>
        /// Delete the initialization data
        /// </summary>
        public void ClearData()
        {
            // Only this instance's bookkeeping for every view is dropped; the spatial field
            // managers in the document are not touched.
            m_FaceDict.Clear();
            m_ViewReferenceDict.Clear();
        }

        /// <summary>
        /// Whether the spatialFieldManager is initialized
        /// </summary>
        /// <param name="view">The active view</param>
        /// <returns>return true if the spatial field manager is initialized, otherwise return false</returns>
        /// <summary>
        /// The measurement count of a manager for the analysis type: the number of
        /// EnumResultAccumulator values, or of the PV measurement names' EnumPVResultAccumulator.
        /// </summary>
        public static int MeasurementCount(EAnalysisType analysisType)
        {
            // Custom counts the EnumResultAccumulator values and every other type counts
            // EnumPVResultAccumulator values; GetLength(0) is the length of the one-dimensional
            // array.
            return Enum.GetValues(analysisType == EAnalysisType.Custom ? typeof(EnumResultAccumulator) : typeof(EnumPVResultAccumulator)).GetLength(0);
        }

        public bool IsInitialized(View view)
        {
            // This depends only on the document's manager (recognised count and at least one
            // registered result), not on whether this instance holds face bookkeeping for the
            // view.
            return (GetSchemaIndex(view) > -1);
        }

        /// <summary>
        /// Return the schema index of spatial field manager
        /// </summary>
        /// <param name="view">The active view</param>
        /// <returns>The schema index</returns>
        public int GetSchemaIndex(View view)
        {
            // -1 is returned when there is no manager, its count matches neither type, or it has
            // no registered results; with registered results [0, 1, 2], for example, 2 is
            // returned.
            int index = -1;
            SpatialFieldManager sfm = SpatialFieldManager.GetSpatialFieldManager(view);
            if (null != sfm)
            {
                // A manager counts as ours only if its measurement count matches this add-in's
                // accumulator count or PV accumulator count. The last registered result is taken
                // as the schema.
                if (sfm.NumberOfMeasurements == MeasurementCount(EAnalysisType.Custom) || sfm.NumberOfMeasurements == MeasurementCount(EAnalysisType.PV))
                {
                    IList<int> registerResults = sfm.GetRegisteredResults();
                    int counts = registerResults.Count;
                    if (counts > 0)
                    {
                        index = registerResults[counts - 1];
                    }
                }
            }

            return index;
        }

        /// <summary>
        /// To update legend description
        /// </summary>
        /// <param name="view">The active view</param>
        /// <param name="spatialFieldMgr">The spatial field manager</param>
        private void UpdateLegendDescription(View view,SpatialFieldManager spatialFieldMgr)
        {
            InsolationAnalysisModel model = Singleton<InsolationAnalysisModel>.GetInstance();
            string legendTitle = "";
            // The legend title is taken from the view's display style name only when the view has
            // a style.
            if (ElementId.InvalidElementId != view.AnalysisDisplayStyleId)
            {
                Element analysisDisplayStyle = view.Document.GetElement(view.AnalysisDisplayStyleId);
                legendTitle = analysisDisplayStyle.Name;
            }

            SunAndShadowSettings sunAndShadowSettings = view.SunAndShadowSettings;
            // Start and end are converted to local time. For a one-day study where the two fall on
            // different dates, the end is rebuilt on the start's date keeping its own time of day,
            // so an end of 01:00 on the next day becomes 01:00 on the start day.
            DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(sunAndShadowSettings.StartDateAndTime);
            DateTime endTime = TimeZone.CurrentTimeZone.ToLocalTime(sunAndShadowSettings.EndDateAndTime);
            if (sunAndShadowSettings.SunAndShadowType == SunAndShadowType.OneDayStudy
                 && startTime.Date != endTime.Date)
            {
                endTime = new DateTime(startTime.Year, startTime.Month, startTime.Day, endTime.Hour, endTime.Minute, endTime.Second, endTime.Kind);
            }

            AnalysisResultSchema resultSchema = null;
            int index = GetSchemaIndex(view);
            if (index > -1)
            {
                resultSchema = spatialFieldMgr.GetResultSchema(index);
                // A still image description uses only the start time; single-day and multi-day
                // studies show both the start and end times.
                if (sunAndShadowSettings.SunAndShadowType == SunAndShadowType.StillImage)
                {
                    resultSchema.Description = string.Format(Resources.LegendDescriptionStill, view.SunAndShadowSettings.ProjectLocationName, startTime);
                }
                else
                {
                    resultSchema.Description = string.Format(Resources.LegendDescriptionSingleMulti, sunAndShadowSettings.ProjectLocationName, startTime, endTime);
                }

                // The description is saved only when a recognised schema index exists; otherwise
                // the legend is left unchanged.
                spatialFieldMgr.SetResultSchema(index, resultSchema);
            }
        }

    }
}
