/*
 * Computes study-level result figures for the faces analyzed in a view and keeps a fixed catalogue
 * of photovoltaic panel types. Both averaging methods follow the same path: they read the view's
 * face references from AnalyzeFacesMgr and fetch each face's calculation points from
 * CalculationPointMgr. They then rebuild that view's shared per-face averages list by clearing it
 * and inserting values at face indices. Callers such as the CSV export read that list by index
 * afterwards, so an averaging method has to run first. The general method averages all points,
 * while the PV method keeps only points under the payback limit and weighs faces by coverage.
 */
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.DB;
using System.Collections.Generic;
using Autodesk.Ecotect.EcotectAPI;
using System.Linq;

namespace InsolationAnalysis
{
    public class ResultsUtil
    {
        /// <summary>
        /// Panel catalogue cache, created by GetPanelList on first request and null until then.
        /// </summary>
        static List<PVPanel> m_PanelList;

        /// <summary>
        /// Fills the cache with three entries in a fixed order; the first entry is the fallback
        /// used by GetPanel.
        /// </summary>
        static void InitPanelList()
        {
            m_PanelList = new List<PVPanel>();
            m_PanelList.Clear();
            m_PanelList.Add(new PVPanel(Properties.Resources.PanelType16Percent, 0.16, 1.94, 0.76));
            m_PanelList.Add(new PVPanel(Properties.Resources.PanelType18_6Percent, 0.186, 1.67, 0.96));
            m_PanelList.Add(new PVPanel(Properties.Resources.PanelType20_4Percent, 0.204, 1.6, 1.37));
        }

        public static List<PVPanel> GetPanelList()
        {
            if (m_PanelList == null)
                InitPanelList();
            return m_PanelList;
        }

        /// <summary>
        /// Returns the first panel whose name compares equal under the culture-sensitive
        /// string.CompareTo. A name with no match yields the first catalogue entry rather than
        /// null.
        /// </summary>
        public static PVPanel GetPanel(string panelName)
        {
            List<PVPanel> panelList = GetPanelList();
            PVPanel panel = panelList[0];
            foreach (PVPanel ap in panelList)
            {
                if (ap.Name.CompareTo(panelName) == 0)
                {
                    panel = ap;
                    break;
                }
            }
            return panel;
        }

        /// <summary>
        /// True only when an analysis package and a visualization manager exist and the manager
        /// reports a non-negative schema index for the view.
        /// </summary>
        public static bool AreResultsAvailable(View activeView)
        {
            bool ret = false;
            InsolationAnalysisModel model = InsolationAnalysisModel.GetInstance();
            if ((model.AnalysisPackage != null) && (model.AnalysisPackage.Model.VisualizationMgr != null))
            {
                int schemaIndex = model.AnalysisPackage.Model.VisualizationMgr.GetSchemaIndex(activeView);
                if (schemaIndex >= 0)
                    ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Returns false only when points exist but their raw total is under 0.001; with no points
        /// it returns true.
        /// </summary>
        public static bool CalculateAverageFaceValues(View activeView, out double studyAverage, out
                    double studyTotalArea, out double studyTotal)
        {           
            bool ret = true;
            studyAverage = studyTotalArea = studyTotal = 0.0;
            double studyTotalVal = 0;
            int selectedFaceNbValues = 0;
            
            // model
            InsolationAnalysisModel model = InsolationAnalysisModel.GetInstance();

            // get the FieldManager of the view
            SpatialFieldManager manager = SpatialFieldManager.GetSpatialFieldManager(activeView);
            AnalysisResultSchema resultsSchema = null;
            try
            {
                int schemaIndex = model.AnalysisPackage.Model.VisualizationMgr.GetSchemaIndex(activeView);
                resultsSchema = manager.GetResultSchema(schemaIndex);
            }
            catch(System.Exception)
            {
                throw;
            }
           
            EnumResultAccumulator accumulation = (EnumResultAccumulator)manager.CurrentMeasurement;
            double resultMultiplier = 1.0;
            double areaMultiplier = 1.0;

            // Units at or above Percent are left unscaled; below it the value multiplier is
            // applied, and any unit per square metre also converts the area from square feet to
            // square metres.
            if (resultsSchema.CurrentUnits < (int)EnumResultUnits.Percent)
            {
                // unit conversion
                EnumResultUnits unitResults = (EnumResultUnits)resultsSchema.CurrentUnits;
                resultMultiplier = DisplayEnumUtility.UnitEnumToMultiplierMap[unitResults];
                // area conversion
                if (unitResults != EnumResultUnits.BTUPerSquareFoot)
                {
                    areaMultiplier = DisplayEnumUtility.Ft2ToM2;
                }
            }
            
            // get the selected faces
            IList<Reference> selRefList = model.AnalyzeFacesMgr.GetViewAnalyzeFaces(activeView.UniqueId);
            IList<double> selRefAverageList = model.AnalyzeFacesMgr.GetViewAnalyzeFaceAverages(activeView.UniqueId);
            // The view's averages list is rebuilt from scratch, and each value is inserted at its
            // face's index so it lines up with selRefList for later readers such as the CSV
            // export.
            selRefAverageList.Clear();

            for (int refIndex = 0; refIndex < selRefList.Count; refIndex++)
            {
                Reference refFace = selRefList[refIndex];
                if (refFace == null) //possible the user selected faces but did not hit apply and we are not checking properly
                    continue;
                double currentTotal = 0.0;
                ElementId elemId = refFace.ElementId;
                Element element = activeView.Document.GetElement(elemId);
                Face face = element.GetGeometryObjectFromReference(refFace) as Face;

                // Face.Area is summed unscaled and converted once after the loop by
                // areaMultiplier.
                studyTotalArea += face.Area;

                List<CalculationPoint> calcList = model.CalculationPointMgr.GetCalculationPoints(refFace, model.AnalysisPackage.CalcSetting.Complexity);          

                foreach(CalculationPoint calcPoint in calcList)
                {
                    currentTotal += calcPoint.getValue(accumulation);
                }
                // Per-face mean over that face's points; a face with zero points gives 0/0, which
                // is NaN for doubles.
                double currentAverage = currentTotal / calcList.Count;

                currentAverage *= resultMultiplier;
                selRefAverageList.Insert(refIndex, currentAverage);
                // Raw totals are pooled, so the study average weights every point equally rather
                // than every face. For example, a face with points 2 and 4 and a face with one
                // point 9 give 15 / 3 = 5, not (3 + 9) / 2 = 6.
                studyTotalVal += currentTotal;

                // update the counters
                selectedFaceNbValues += calcList.Count;
            }
            if (selectedFaceNbValues > 0)
            {
                // Points whose values sum to almost nothing are reported as a failed result, while
                // the outputs are still filled.
                if (studyTotalVal < 0.001)
                    ret = false;
            }
            // With no points at all, the average and the total are 0.
            studyAverage = selectedFaceNbValues > 0 ? studyTotalVal / selectedFaceNbValues : 0.0;

            // scale the results
            studyAverage *= resultMultiplier;
            studyTotalArea *= areaMultiplier;
            // The study total is the scaled average times the scaled total area of all faces.
            studyTotal = (studyAverage * studyTotalArea);

            return ret;
        }


        // this function should consider only the calculation points that are payback compliant
        public static bool CalculatePVAverageFaceValues(View activeView, EnumResultUnits resultsUnit,
                out double studyTotal, out double systemPaybackPeriod, out double studyPanelArea)
        {
            // studyTotal sums each face's scaled average times its counted area, and
            // studyPanelArea sums those areas. systemPaybackPeriod averages the payback years of
            // every point used, or is -1 when no point qualifies.
            bool ret = true;
            studyTotal = 0.0;
            systemPaybackPeriod = 0.0;
            studyPanelArea = 0.0;
            double totalPaybackYears = 0.0;
            int paybackCompliantPoints = 0;
            int totalCalcPoints = 0;
            InsolationAnalysisModel model = InsolationAnalysisModel.GetInstance();

            // get the FieldManager of the view
            SpatialFieldManager manager = SpatialFieldManager.GetSpatialFieldManager(activeView);
            EnumResultAccumulator accumulation = (EnumResultAccumulator)manager.CurrentMeasurement;
            double resultMultiplier = 1.0;
            resultMultiplier = DisplayEnumUtility.UnitEnumToMultiplierMap[resultsUnit];
            // Area is always converted to square metres, whatever unit is passed in.
            double areaMultiplier = DisplayEnumUtility.Ft2ToM2;
            
            UIMemoryModel uiMemModel = model.UIMemoryModelMgr.GetMemoryModelForView(activeView);
            // The payback limit and the coverage come from the view's UI memory model settings,
            // while point complexity comes from the analysis package.
            int paybackLimit = uiMemModel.CalcSetting.PaybackLimit;

            // get the selected faces
            IList<Reference> selRefList = model.AnalyzeFacesMgr.GetViewAnalyzeFaces(activeView.UniqueId);
            IList<double> selRefAverageList = model.AnalyzeFacesMgr.GetViewAnalyzeFaceAverages(activeView.UniqueId);
            selRefAverageList.Clear();

            for (int refIndex = 0; refIndex < selRefList.Count; refIndex++)
            {
                Reference refFace = selRefList[refIndex];
                if(refFace == null) //possible the user selected faces but did not hit apply and we are not checking properly
                    continue;
                // Created fresh for each face; holds that face's points whose payback is strictly
                // under the limit.
                IList<PVCalculationPoint> paybackComplientCalcPoints = new List<PVCalculationPoint>();
                double currentAvg = 0.0;
                ElementId elemId = refFace.ElementId;
                Element element = activeView.Document.GetElement(elemId);
                Face face = element.GetGeometryObjectFromReference(refFace) as Face;
                
                List<PVCalculationPoint> calculationPoints = model.CalculationPointMgr.GetPVCalculationPoints(refFace, 
                        model.AnalysisPackage.CalcSetting.Complexity, uiMemModel.CalcSetting);
                int currentFaceCalcPoints = calculationPoints.Count;
                totalCalcPoints += currentFaceCalcPoints;
                // only keep the points below the payback limit
                foreach(PVCalculationPoint calcPoint in calculationPoints)
                {
                    if(calcPoint.getPaybackYears() < paybackLimit)
                        paybackComplientCalcPoints.Add(calcPoint);  
                }

                // do the calculations
                int complientPoints = paybackComplientCalcPoints.Count;
                if(complientPoints > 0)
                {
                    // normalize using total area
                    double minimumCover = (uiMemModel.CalcSetting.Coverage / 100.0);
                    double compliantCoverage = (double)(complientPoints) / currentFaceCalcPoints;

                    // When enough points pass, only the best share is counted. With 10 points,
                    // coverage 50 and 6 passing, 0.6 ≥ 0.5 and ncp = ceil(5) = 5, so the 5 highest
                    // values are averaged over an area of 0.5 × face area.
                    if(compliantCoverage >= minimumCover)
                    {
                        // get the cp area 
                        int ncp = (int)System.Math.Ceiling(currentFaceCalcPoints * minimumCover);

                        // Keeps ncp no larger than the number of passing points.
                        if(ncp > complientPoints)
                            ncp = complientPoints;

                        // sort (decreasing)
                        IList<PVCalculationPoint> sorted = paybackComplientCalcPoints.OrderByDescending(cp => 
                                cp.getValue(EnumResultAccumulator.kValue)).ToList();                            

                        // mean value of the face = max value representing a min coverage of the total cp
                        for(int i = 0; i < ncp; i++)
                        {
                            currentAvg += sorted[i].getValue(EnumResultAccumulator.kValue);
                            totalPaybackYears += sorted[i].getPaybackYears();
                        }

                        paybackCompliantPoints += ncp;

                        // now, scale this kWhPerSquareMeter unit face average value by result multiplier
                        currentAvg /= ncp;
                        currentAvg *= resultMultiplier;
                        // The stored face average is the scaled mean, before it is multiplied by
                        // area for the study total.
                        selRefAverageList.Insert(refIndex, currentAvg);

                        // convert face area (N.B.: scaling by pv panel cp area)
                        double totalArea = face.Area * areaMultiplier;
                        double normalArea = minimumCover * totalArea;
                        studyPanelArea += normalArea;

                        currentAvg *= normalArea;           
                    }
                    else
                    {
                        // Apply payback limit compliant criteria
                        for(int i = 0; i < complientPoints; i++)
                        {
                            // When too few points pass, all passing points are averaged and the
                            // area shrinks to the passing fraction; 3 of 10 passing against
                            // coverage 50 averages those 3 over 0.3 × face area.
                            currentAvg += paybackComplientCalcPoints[i].getValue(EnumResultAccumulator.kValue);
                            totalPaybackYears += paybackComplientCalcPoints[i].getPaybackYears();
                        }
                        paybackCompliantPoints += complientPoints;

                        // now, scale this kWhPerSquareMeter unit face average value by result multiplier
                        currentAvg /= complientPoints;
                        currentAvg *= resultMultiplier;

                        selRefAverageList.Insert(refIndex, currentAvg);

                        // convert face area (N.B.: subset area)
                        double totalArea = face.Area * areaMultiplier;
                        double normalArea = compliantCoverage * totalArea;
                        studyPanelArea += normalArea;

                        currentAvg *= normalArea;           
                    }

                    studyTotal += currentAvg;
                }
                else
                {
                    // Faces with no passing points still get an entry so that later indices keep
                    // lining up.
                    selRefAverageList.Insert(refIndex, 0.0);
                }
            }

            if(paybackCompliantPoints > 0)
            {
                // Returns false only when points qualified but both the payback sum and the study
                // total are under 0.001.
                if(totalPaybackYears < 0.001 && studyTotal < 0.001)
                    ret = false;
                // Payback is averaged over all points used across faces; for example, 5 points
                // with 40 years in total give 8.
                systemPaybackPeriod = totalPaybackYears / paybackCompliantPoints;            
            }
            else
            {
                // -1 marks that no point met the payback limit.
                systemPaybackPeriod = -1;
            }

            return ret;
        }
    }     
}
