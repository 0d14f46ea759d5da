/*
 * Coordinates insolation analysis for Revit views through one shared model that owns the face,
 * shading-mask, calculation-point, analysis, visualization, image, external-event, preset and
 * UI-memory managers. A request enters at AnalyzeView, passes checks on the view style, the
 * selected faces and the weather file, then stores the form's calculation setting on the last
 * insolation-supported view. Analyze then raises an external event carrying a new AnalysisPackage,
 * so the calculation itself runs later when Revit handles that event. UpdateWeatherFile resolves
 * the site's station name, caches the station's MRA file on disk and may trigger a re-analysis.
 * Shading-mask staleness is tracked per document GUID read through Persistence, and the Clear
 * methods drop per-view and per-document state.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Ecotect.EcotectAPI;
using ClimateData;
using ClimateData.ThorServiceV2;
using static InsolationAnalysis.PersistenceUtility;

namespace InsolationAnalysis
{
    // Apex Model Class.
    public class InsolationAnalysisModel
    {
        /// <summary>
        /// Callers reach the shared model through the Singleton helper, so every manager below is
        /// shared across views and documents.
        /// </summary>
        public static InsolationAnalysisModel GetInstance() => Singleton<InsolationAnalysisModel>.GetInstance();

        /// <summary>
        /// Creates one of each manager for the model's lifetime; the read-only properties further
        /// down expose these same instances.
        /// </summary>
        public InsolationAnalysisModel()
        {
            m_AnalyzeFacesMgr = new AnalyzeFacesMgr();
            m_ShadingMaskMgr = new ShadingMaskMgr();
            m_calculationPointMgr = new CalculationPointMgr();
            m_AnalysisMgr = new AnalysisMgr();
            m_VisualizationMgr = new VisualizationMgr();
            m_SaveImageToProjectMgr = new SaveImageToProjectMgr();
            m_externalEventMgr = new ExternalEventMgr();
            m_CalculationPresets = new CalculationPresets();
            m_UIMemoryModelMgr = new UIMemoryModelMgr();
        }

        /// <summary>
        /// Only one package is tracked at a time, so a new request replaces m_AnalysisPackage.
        /// Returning while the view is Calculating keeps a second package from being raised for the
        /// same view. Raise queues the work and returns at once.
        /// </summary>
        public void Analyze(View view, CalculationSetting calcSetting)
        {
            EnumAnalysisStatus status = m_AnalysisMgr.GetCalculationStatus(view.UniqueId);
            if (status == EnumAnalysisStatus.Calculating)
            {
                return;
            }

            m_AnalysisPackage = new AnalysisPackage(this, view, calcSetting);
            m_externalEventMgr.Raise(ExternalEventTaskType.Analyze, m_AnalysisPackage);
        }

        /// <summary>
        /// False cancels the running package and true finishes it. In both cases the analyzed
        /// document's GUID is recorded, and UpdateSelectedFaces compares against it.
        /// ReadDocumentIdentifier may open a transaction to write a GUID when the stored one is
        /// blank.
        /// </summary>
        public void StopAnalysis(bool bFinishAnalysis)
        {
            if (m_AnalysisPackage != null)
            {
                if (!bFinishAnalysis)
                {
                    m_AnalysisPackage.StopAnalysis();
                }
                else
                {
                    m_AnalysisPackage.FinishAnalysis();
                }
                m_lastAnalysisDocumentGuid = Persistence.ReadDocumentIdentifier(m_AnalysisPackage.View.Document);
            }
        }

        /// <summary>
        /// Stops the package only when its view belongs to the document with this GUID, then blocks
        /// the calling thread for 50 ms before returning.
        /// </summary>
        public void StopAnalysisOnDocument(string documentGuid)
        {
            if (m_AnalysisPackage != null && (Persistence.ReadDocumentIdentifier(m_AnalysisPackage.View.Document) == documentGuid))
            {
                m_AnalysisPackage.StopAnalysis();
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// ids holds deleted element ids; the package is stopped when its view id is among them.
        /// </summary>
        public void StopAnalysisIfViewDeleted(ICollection<ElementId> ids)
        {
            if (m_AnalysisPackage != null && ids.Contains(m_AnalysisPackage.ViewId))
            {
                m_AnalysisPackage.StopAnalysis();
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Switching to a document other than the last analyzed one marks its shading mask as
        /// changed. The mask is rebuilt after the face map is stored whenever the flag is true,
        /// which includes a document with no entry yet (see GetShadingMaskChangedSinceAnalysis).
        /// </summary>
        public void UpdateSelectedFaces(View view, IList<Reference> selectedFaces)
        {
            string documentGuid = Persistence.ReadDocumentIdentifier(view.Document);
            if (m_lastAnalysisDocumentGuid != documentGuid)
            {
                SetShadingMaskChangedSinceAnalysis(documentGuid, true);
            }
            m_AnalyzeFacesMgr.SetFaceMap(view.UniqueId, selectedFaces);
            if (GetShadingMaskChangedSinceAnalysis(Persistence.ReadDocumentIdentifier(view.Document)))
            {
                m_ShadingMaskMgr.Update(view.Document, view);
            }
        }

        /// <summary>
        /// Returns true when the weather file loads and the station is accepted. It returns false
        /// when loading fails or the user rejects a distant station in the dialog.
        /// </summary>
        public bool ValidWeatherStation(Document document)
        {
            UpdateWeatherFile(document);

            // Revit's SiteLocation angles are in radians, the same unit the station position is
            // set in below.
            double lat = document.SiteLocation.Latitude, lon = document.SiteLocation.Longitude;
            EnumResultLoadWeatherData wdstatus = EnumResultLoadWeatherData.Success;
            WeatherData wd = new WeatherData();
            wd.loadFile_WEA(m_weatherDataFile, 0, ref wdstatus);
            if (wdstatus == EnumResultLoadWeatherData.Success)
            {
                SolarPosition solarPosition = new SolarPosition();
                solarPosition.setLocation(wd.getLatitudeInRadians(), wd.getLongitudeInRadians());
                double dist = solarPosition.calculateDistanceFrom(lat, lon);
                // A distance above 80000 asks the user unless m_bNestedCall is set. When that flag
                // is set it is cleared, and the station is accepted without asking.
                if (dist > 80000 && !m_bNestedCall)
                    return displayStationDistanceWarning(document);
                else if (m_bNestedCall)
                    m_bNestedCall = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Keeps names made only of digits and underscores with exactly one underscore, e.g.
        /// "12345_2010". Any other name, e.g. "00000000" with no underscore, is replaced by asking
        /// the climate server for the single nearest station at the site's coordinates, converted
        /// from radians to degrees.
        /// </summary>
        private string CorrectWeatherStationName(Document document, string stationName)
        {
            bool containsIdNamedOutput = stationName.All(c => char.IsDigit(c) || c.Equals('_'));
            int numUnderscore = stationName.Count(c => c == '_');
            if (!containsIdNamedOutput || numUnderscore != 1)
            {
                // Correct the name if the station name is 00000000 or begin with invalid station IDs (e.g. "12345" is invalid)
                Station[] stations = ClimateServerData.GetStations(
                    (float)(document.SiteLocation.Latitude * 180.0 / Math.PI),
                    (float)(document.SiteLocation.Longitude * 180.0 / Math.PI),
                    1);
                // With no station returned, or a station without data years, the original name
                // comes back unchanged and is rejected later by the token check.
                if (stations.Count() > 0)
                {
                    Station s = stations.First();
                    int id = s.Id;
                    int[] years = s.DataYears;
                    if (years != null && years.Count() > 0)
                    {
                        // Takes the last entry of DataYears, so station 12345 with years {2009,
                        // 2010} gives "12345_2010".
                        int year = years[years.Count() - 1];
                        stationName = id.ToString() + "_" + year.ToString();
                    }
                }
            }
            return stationName;
        }

        // (re)load the weather data from the server if neccessary.
        public bool UpdateWeatherFile(Document document)
        {
            // The cache stores the corrected name, so a site name that needs correction misses
            // this check on every call. It then matches after correction at the check below.
            string newWeatherStationName = document.SiteLocation.WeatherStationName;
            // Check if we need to load the weather data.
            if (newWeatherStationName == m_weatherStationName)
            {
                return true;
            }
            try
            {
                newWeatherStationName = CorrectWeatherStationName(document, newWeatherStationName);
                // A site without a station id is stored under the nearest station's name.
                if (newWeatherStationName == m_weatherStationName)
                {
                    return true;
                }
                // A usable name splits into exactly an id and a year. Otherwise the call succeeds
                // only when the cached name is that literal string, and anything else throws into
                // the catch below.
                string[] tokens = newWeatherStationName.Split(new char[] { '_' });
                if (tokens.Length != 2)
                {
                    if (m_weatherStationName == "53148_XXXX")
                    {
                        return true;
                    }
                    throw new Exception("Bad WeatherStationName: " + newWeatherStationName);
                }
                // Build the shared file path.
                string mraFile = GetMRAFileName(newWeatherStationName);
                // An existing file is reused as a cache, so the server is only contacted for a
                // station/year not yet on disk. int.Parse failures on non-numeric tokens also end
                // in the outer catch.
                if (!File.Exists(mraFile))
                {
                    int id = int.Parse(tokens[0]);
                    int year = int.Parse(tokens[1]);
                    var dataBytes = ClimateServerData.GetDataFile(id, year, WeatherDataFileFormat.MRA);
                    try
                    {
                        using (var fileStream = new FileStream(mraFile, FileMode.Create))
                        {
                            fileStream.Write(dataBytes, 0, dataBytes.Length);
                        }
                    }
                    catch (IOException)
                    {
                        // Deleting the partial file keeps a truncated download from passing the
                        // File.Exists check next time. The rethrow then reaches the outer catch.
                        File.Delete(mraFile);
                        throw;
                    }
                }
                // The cache fields are set before the re-analysis call. A nested UpdateWeatherFile
                // reached through AnalyzeView therefore returns at the first name check instead of
                // downloading again.
                m_weatherStationName = newWeatherStationName;
                m_weatherDataFile = mraFile;
                UpdateAnalysisResultsIfRequired(document.ActiveView, false);
                return true;
            }
            catch
            {
                // Any failure here, whether from the server, parsing or IO, returns false. The
                // message is shown only in UI mode.
                if (ExtComCall.IsUIMode())
                {
                    TaskDialog.Show(Properties.Resources.Information, 
                        Properties.Resources.GetWeatherDataError, TaskDialogCommonButtons.Ok, TaskDialogResult.Ok);
                }
            }
            return false;
        }

        /// View update logics
        public void UpdateAnalysisResultsIfRequired(View view, bool forceAnalyze)
        {
            // A null view or a view without a UI memory model leaves everything unchanged.
            if (view == null)
            {
                return;
            }
            UIMemoryModel memModel = UIMemoryModelMgr.GetMemoryModelForView(view);
            if (memModel == null)
            {
                return;
            }

            // Without a forced analysis or automatic result updates, reset the spatial field manager.
            if (!forceAnalyze && !memModel.CalcSetting.AutoUpdateResults)
            {
                // Resets the view's spatial field manager and returns without analysing.
                VisualizationMgr.ResetSpatialFieldManager(view);
                return;
            }
            AnalyzeView(view);
        }

        // This is the entry-point of the insolation analysis and it can be either
        // (1) triggered by Analyze Tool or (2) triggered by the Update global button.
        public void AnalyzeView(View view)
        {
            // A true result from CheckViewStyle ends the request before any other check.
            Form_Insolation form = Form_Insolation.GetInstance();
            if (form.CheckViewStyle())
                return;

            try
            {
                UIMemoryModel uiMemoryModel = UIMemoryModelMgr.GetMemoryModelForView(view);
                // Only continue the calculation if there is at least one shaded face. 
                if (uiMemoryModel != null)
                {
                    // With no valid selected faces the request ends silently.
                    var selfaces = uiMemoryModel.GetValidSelectedFaces();
                    if (selfaces.Count == 0)
                    {
                        return;
                    }

                    // If user changes/picks surface > 1000, popup a warning dialog.
                    if (uiMemoryModel.SelectionChanged && selfaces.Count > 1000)
                    {
                        // Asks only when the selection changed and exceeds 1000 faces, e.g. 1001.
                        // Cancellation is disabled, so the user must choose, and CommandLink2
                        // aborts.
                        TaskDialog userQuery = new TaskDialog(Properties.Resources.Title);
                        userQuery.TitleAutoPrefix = false;
                        userQuery.AllowCancellation = false;
                        userQuery.MainInstruction = Properties.Resources.QueryLargeNumberOfFaces;
                        userQuery.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, Properties.Resources.QueryYes);
                        userQuery.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, Properties.Resources.QueryNo);
                        if (userQuery.Show() == TaskDialogResult.CommandLink2)
                        {
                            return;
                        }
                    }

                    // A failed weather update aborts the request; UpdateWeatherFile has already
                    // reported it in UI mode.
                    if (!UpdateWeatherFile(view.Document))
                        return;

                    // The setting comes from the last insolation-supported view, which need not be
                    // the view passed in. A null result means no such view exists, and nothing is
                    // analyzed.
                    CalculationSetting calcSetting = SaveCalculationSettingToLastInsolationSupportedView(false);
                    if (calcSetting != null)
                    {
                        Analyze(view, calcSetting);
                    }
                }
            }
            catch (Exception)
            {
                // The current package is stopped before the exception propagates. It may have been
                // created for another view.
                if (AnalysisPackage != null)
                    AnalysisPackage.StopAnalysis();
                throw;
            }
        }

        /// <summary>
        /// Save the calcuation setting to the last Insolation-supported view.
        /// </summary>
        /// <param name="isClosing">Whether the form is closing now</param>
        /// <returns>The newly constructed calculation setting</returns>
        public CalculationSetting SaveCalculationSettingToLastInsolationSupportedView(bool isClosing)
        {
            // Without a last insolation-supported view there is nothing to read the form against,
            // so null is returned.
            View lastInsolationSupportedView = UIMemoryModelMgr.LastInsolationSupportedView;
            if (lastInsolationSupportedView == null)
            {
                return null;
            }

            Form_Insolation form = Form_Insolation.GetInstance();
            // The setting is built even when the view has no memory model. In that case it is
            // returned but neither stored nor persisted.
            CalculationSetting calcSetting = form.GetCalculationSetting(lastInsolationSupportedView);
            UIMemoryModel uiMemoryModelForLastInsolationView = UIMemoryModelMgr.GetMemoryModelForView(lastInsolationSupportedView);
            if (uiMemoryModelForLastInsolationView != null)
            {
                uiMemoryModelForLastInsolationView.CalcSetting = calcSetting;
                // While the form is closing, face updates and the shading-mask rebuild they may
                // cause are skipped.
                if (!isClosing)
                {
                    UpdateSelectedFaces(lastInsolationSupportedView, uiMemoryModelForLastInsolationView.LastSelectedFaces);
                }

                // Writes the same setting to the view's stored data.
                PersistenceUtility.PersistCalculationSettingToView(calcSetting, UIMemoryModelMgr.LastInsolationSupportedView);
            }
            return calcSetting;
        }

        /// <summary>
        /// The view's calculation nodes are removed for each face before its face package is
        /// dropped, since the face list comes from that package. The memory model is disposed
        /// before it is removed from the dictionary.
        /// </summary>
        public void ClearViewRelatedCache(String viewId)
        {
            if (m_AnalyzeFacesMgr.ViewAnalyzeFacesPackageDict.ContainsKey(viewId))
            {
                ICollection<Reference> refCollection = m_AnalyzeFacesMgr.ViewAnalyzeFacesPackageDict[viewId].AnalyzeFace_List;
                foreach (Reference faceRef in refCollection)
                {
                    m_calculationPointMgr.RemoveFacesCalculationNode(faceRef);
                }
                m_AnalyzeFacesMgr.ViewAnalyzeFacesPackageDict.Remove(viewId);
            }

            if (m_UIMemoryModelMgr.View_UIMemoryModel_Dict.ContainsKey(viewId))
            {
                m_UIMemoryModelMgr.View_UIMemoryModel_Dict[viewId].Dispose();
                m_UIMemoryModelMgr.View_UIMemoryModel_Dict.Remove(viewId);
            }

            if ((m_UIMemoryModelMgr.LastInsolationSupportedView != null) && (m_UIMemoryModelMgr.LastInsolationSupportedView.UniqueId == viewId))
            {
                m_UIMemoryModelMgr.LastInsolationSupportedView = null;
            }

            // Reading the package's view can throw; in that case the package is dropped as if it
            // matched.
            try
            {
                if ((m_AnalysisPackage != null) && (m_AnalysisPackage.View.UniqueId == viewId))
                {
                    m_AnalysisPackage = null;
                }
            }
            catch
            {
                m_AnalysisPackage = null;
            }

            m_VisualizationMgr.ClearFaceRef(viewId);
        }

        /// <summary>
        /// After removal, IsDocumentAnalyzed returns false and GetShadingMaskChangedSinceAnalysis
        /// returns true for this GUID.
        /// </summary>
        public void ClearDocumentRelatedCache(String documentGuid)
        {
            if (m_ShadingMaskChangedSinceAnalysisDict.ContainsKey(documentGuid))
                m_ShadingMaskChangedSinceAnalysisDict.Remove(documentGuid);
        }

        /// <summary>
        /// True when the GUID has any entry, whatever its value.
        /// </summary>
        public bool IsDocumentAnalyzed(String documentGuid)
        {
            return m_ShadingMaskChangedSinceAnalysisDict.ContainsKey(documentGuid);
        }

        /// <summary>
        /// A GUID without an entry counts as changed, so a document never analyzed always gets its
        /// mask built.
        /// </summary>
        public bool GetShadingMaskChangedSinceAnalysis(String documentGuid)
        {
            return !m_ShadingMaskChangedSinceAnalysisDict.ContainsKey(documentGuid) || m_ShadingMaskChangedSinceAnalysisDict[documentGuid];
        }

        public void SetShadingMaskChangedSinceAnalysis(String documentGuid, bool bValue)
        {
            m_ShadingMaskChangedSinceAnalysisDict[documentGuid] = bValue;
        }

        /// <summary>
        /// Each On... method raises its event only when it has subscribers, passing the view and,
        /// where given, the changed element id.
        /// </summary>
        public void OnSunSettingsChanged(View view, ElementId sunSettingsId)
        {
            if (SunSettingsChanged != null)
            {
                var args = new SunSettingsChangedEventArgs(view, sunSettingsId);
                SunSettingsChanged(this, args);
            }
        }

        public void OnDisplayStyleChanged(View view, ElementId displayStyleId)
        {
            if (DisplayStyleChanged != null)
            {
                var args = new DisplayStyleChangedEventArgs(view, displayStyleId);
                DisplayStyleChanged(this, args);
            }
        }

        public void OnActiveViewChanged(View view)
        {
            if (ActiveViewChanged != null)
            {
                var args = new ActiveViewChangedEventArgs(view);
                ActiveViewChanged(this, args);
            }
        }

        public AnalyzeFacesMgr AnalyzeFacesMgr { get { return m_AnalyzeFacesMgr; } }
        public ShadingMaskMgr ShadingMaskMgr { get { return m_ShadingMaskMgr; } }
        public CalculationPointMgr CalculationPointMgr { get { return m_calculationPointMgr; } }
        public AnalysisMgr AnalysisMgr { get { return m_AnalysisMgr; } }
        public VisualizationMgr VisualizationMgr { get { return m_VisualizationMgr; } }
        public SaveImageToProjectMgr SaveImageToProjectMgr { get { return m_SaveImageToProjectMgr; } }
        public UIMemoryModelMgr UIMemoryModelMgr { get { return m_UIMemoryModelMgr; } }
        public ExternalEventMgr ExternalEventMgr { get { return m_externalEventMgr; } }
        public CalculationPresets CalculationPresets { get { return m_CalculationPresets; } }
        /// <summary>
        /// Also settable from outside, which replaces the package that Stop and Clear methods act
        /// on.
        /// </summary>
        public AnalysisPackage AnalysisPackage
        {
            get { return m_AnalysisPackage; }
            set { m_AnalysisPackage = value; }
        }
        /// <summary>
        /// Write-only; the stored application is not read anywhere in this class.
        /// </summary>
        public UIControlledApplication UIControlledApplication
        {
            set { m_ControlledApp = value; }
        }
        public String WeatherDataFile
        {
            get { return m_weatherDataFile; }
            set { m_weatherDataFile = value; }
        }
        public String WeatherStationName
        {
            get { return m_weatherStationName; }
            set { m_weatherStationName = value; }
        }
        public ClimateServerUtil ClimateServerData
        {
            get { return m_climateData; }
            set { m_climateData = value; }
        }
        /// <summary>
        /// CommandLink1 and Cancel both reject the distant station (false). Any other result,
        /// CommandLink2 here, accepts it.
        /// </summary>
        private bool displayStationDistanceWarning(Document document)
        {
            TaskDialog userQuery = new TaskDialog(Properties.Resources.TaskWeaStnFarAwayTitle);
            userQuery.TitleAutoPrefix = false;
            userQuery.MainInstruction = Properties.Resources.TaskWeaStnFarAwayMainInstruction;
            userQuery.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, Properties.Resources.TaskWeaStnFarAwayOption1);
            userQuery.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, Properties.Resources.TaskWeaStnFarAwayOption2);
            userQuery.AllowCancellation = true;
            TaskDialogResult tdRes = userQuery.Show();
            if (tdRes == TaskDialogResult.CommandLink1)
                return false;
            else if (tdRes == TaskDialogResult.Cancel)
                return false;
            return true;
        }

        /// <summary>
        /// Turns e.g. "12345_2010" into "12345_2010.mra". During journal playback a copy in the
        /// current directory is preferred when present. Otherwise the path lies under the user's
        /// add-in data folder in SolarAnalysis\MRA.
        /// </summary>
        private String GetMRAFileName(String weatherStationName)
        {
            // Look for the mra file in the private folder.
            var mraName = weatherStationName + ".mra";
            if (ExtComCall.Application.IsJournalPlaying())
            {
                // During journal playback, look in the cwd for a pre-provisioned capacity mra file,
                // for testing on build machines without web connectivity
                var cwd = Directory.GetCurrentDirectory();
                var testMra = Path.Combine(cwd, mraName);
                if (File.Exists(testMra))
                {
                    return testMra;
                }
            }
            // Otherwise, look in the shared user data folder
            var mraDir = Path.Combine(ExtComCall.Application.CurrentUsersAddinsDataFolderPath, "SolarAnalysis", "MRA");
            // Creating the folder here lets the download write the file without a
            // missing-directory error; the returned path may not exist yet.
            Directory.CreateDirectory(mraDir);
            return Path.Combine(mraDir, mraName);
        }

        private ClimateData.ClimateServerUtil m_climateData = new ClimateData.ClimateServerUtil();
        private AnalyzeFacesMgr m_AnalyzeFacesMgr;
        private ShadingMaskMgr m_ShadingMaskMgr;
        private CalculationPointMgr m_calculationPointMgr;
        private AnalysisMgr m_AnalysisMgr;
        private VisualizationMgr m_VisualizationMgr;
        private SaveImageToProjectMgr m_SaveImageToProjectMgr;
        private CalculationPresets m_CalculationPresets;
        private UIMemoryModelMgr m_UIMemoryModelMgr;
        private ExternalEventMgr m_externalEventMgr;
        private AnalysisPackage m_AnalysisPackage = null;
        private UIControlledApplication m_ControlledApp = null;
        /// <summary>
        /// Holds the corrected station name whose MRA file is in m_weatherDataFile; the two are set
        /// together.
        /// </summary>
        private String m_weatherStationName;
        private String m_lastAnalysisDocumentGuid;
        private String m_weatherDataFile;
        /// <summary>
        /// Keyed by document GUID; true means the shading mask must be rebuilt before the next use.
        /// </summary>
        private Dictionary<String, bool> m_ShadingMaskChangedSinceAnalysisDict = new Dictionary<string, bool>();
        /// <summary>
        /// Only read and cleared in ValidWeatherStation; while set, it skips the distance dialog
        /// once.
        /// </summary>
        private bool m_bNestedCall = false;

        /// <summary>
        /// The event to notify the active view has changed. For instance, the sun settings has changed, or display style has changed.
        /// </summary>
        public event ActiveViewChangedEventHandler ActiveViewChanged;
        public event SunSettingsChangedEventHandler SunSettingsChanged;
        public event DisplayStyleChangedEventHandler DisplayStyleChanged;
    }

    /// <summary>
    /// Carries the newly active view in a public field for ActiveViewChanged subscribers.
    /// </summary>
    public class ActiveViewChangedEventArgs : EventArgs
    {
        public View view;

        public ActiveViewChangedEventArgs(View view)
        {
            this.view = view;
        }
    }

    public class SunSettingsChangedEventArgs : EventArgs
    {
        public View view;
        public ElementId sunSettingsId;

        public SunSettingsChangedEventArgs(View view, ElementId sunSettingsId)
        {
            this.view = view;
            this.sunSettingsId = sunSettingsId;
        }
    }

    public class DisplayStyleChangedEventArgs : EventArgs
    {
        public View view;
        public ElementId displayStyleId;

        public DisplayStyleChangedEventArgs(View view, ElementId displayStyleId)
        {
            this.view = view;
            this.displayStyleId = displayStyleId;
        }
    }
}
