/*
 * Runs an insolation analysis for one view on pooled worker threads and keeps one analysis package
 * per view id. DoAnalyze prepares the package once through PreAnalysis, which gathers calculation
 * points from the visible analysis faces and sets up the solar controller's sky, weather and time
 * span. It then queues workers that all share that package. Workers claim points in batches under
 * locks and advance shared counters on the package. The worker that completes the count triggers
 * PostAnalysisCallback: in UI mode it is posted to the form's thread, otherwise DoAnalyze runs it
 * after waiting on an event.
 */
#region Header
using Autodesk.Ecotect.EcotectAPI;

using Autodesk.Revit.DB;
using ClimateData;
using Autodesk.Revit.DB.Analysis;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using View = Autodesk.Revit.DB.View;

#endregion
#region Namespaces
#endregion

namespace InsolationAnalysis
{
	/// <summary>
	/// Carries the new status to listeners of a package's state-change event.
	/// </summary>
	public class AnalysisStateChangedEventArgs : EventArgs
	{
		public EnumAnalysisStatus status;

		public AnalysisStateChangedEventArgs(EnumAnalysisStatus status)
		{
			this.status = status;
		}
	}

	public class AnalysisMgr
	{
		/// <summary>
		/// These delegates let the callbacks be passed to the form's BeginInvoke so they run on the
		/// form's thread.
		/// </summary>
		private delegate void PostAnalysis(AnalysisPackage calcPackage);
		private delegate void UpdateAnalysisProgress(AnalysisPackage calcPackage);
		/// <summary>
		/// Keyed by the view's UniqueId and filled by SetCalculationPackage, so a new run for a
		/// view replaces the previous package.
		/// </summary>
		private Dictionary<string, AnalysisPackage> m_viewCalculationPackageDict = new Dictionary<string, AnalysisPackage>();
		/// <summary>
		/// The last percentage pushed to the form, used to skip identical updates.
		/// </summary>
		int m_nLastProgress;
		/// <summary>
		/// Handed out under m_ThreadIndexLockObj so each worker gets a distinct index; reset to
		/// zero before each set of workers is queued.
		/// </summary>
		int m_nNextThreadIndex;
		/// <summary>
		/// There are separate locks for the worker index counter, for claiming points through
		/// CurCPIndex, and for FinishCPCount.
		/// </summary>
		private object m_ThreadIndexLockObj = new object();
		private object m_NextCPIndexLockObj = new object();
		private object m_FinishCountLockObj = new object();
		/// <summary>
		/// Timestamp used to throttle progress updates to roughly one every 100 ms.
		/// </summary>
		private DateTime m_lastUpdateProgressTime = DateTime.Now;
		private string m_WeatherFileName;
		/// <summary>
		/// Created fresh for each run; workers set it when the finished count reaches the point
		/// count, which releases the wait in DoAnalyze outside UI mode.
		/// </summary>
		private AutoResetEvent m_ThreadsFinishedEvent;

		/// <summary>
		/// Only a package whose CalculationPoints is still null starts a run, so a second call with
		/// a prepared package does nothing. It returns silently when sun settings are invalid, when
		/// the view is in face-selection mode, or when PreAnalysis finds no faces.
		/// </summary>
		public void DoAnalyze(AnalysisPackage calcPackage)
		{
			Form_Insolation formInsolation = Singleton<Form_Insolation>.GetInstance();
			if (!formInsolation.CheckSunSettingsValid())
				return;

			UIMemoryModel memMdl = calcPackage.Model.UIMemoryModelMgr.GetMemoryModelForView(calcPackage.View);
			if (memMdl != null && memMdl.IsInSelectFacesMode)
				return;

			if (calcPackage.CalculationPoints == null)
			{
				if (!PreAnalysis(calcPackage))
					return;
				if (calcPackage.CalculationPoints.Count > 0)
				{
					m_nNextThreadIndex = 0;
					// One core is left free when more than one exists: 8 processors give 7
					// workers, and 1 processor gives 1.
					int procCount = Environment.ProcessorCount;
					if (procCount > 1)
						procCount--;
					// Raising the pool minimum lets all queued items get threads on demand instead
					// of waiting for the pool to add threads gradually.
					ThreadPool.SetMinThreads(procCount, 0);
					m_ThreadsFinishedEvent = new AutoResetEvent(false);
					for (int i = 0; i < procCount; i++)
					{
						// Every work item gets the same package, and they divide its points among
						// themselves through CurCPIndex.
						ThreadPool.QueueUserWorkItem(new WaitCallback(AnalyzeThreadProc), calcPackage);
						Thread.Sleep(1);
					}
					// if not in UI Mode
					if (!ExtComCall.IsUIMode())
					{
						// wait for worker threads to finish
						m_ThreadsFinishedEvent.WaitOne();
						// refine results of analysis if we are done
						PostAnalysis postAnalysis = new PostAnalysis(PostAnalysisCallback);
						postAnalysis(calcPackage);
					}
				}
				else
				{
					// With no points no worker runs, so post-processing happens at once.
					PostAnalysis postAnalysis = new PostAnalysis(PostAnalysisCallback);
					postAnalysis(calcPackage);
				}
			}
		}

		/// <summary>
		/// Unknown view ids are ignored.
		/// </summary>
		public void ResetCalculationStatus(string viewId)
		{
			if (m_viewCalculationPackageDict.ContainsKey(viewId))
				m_viewCalculationPackageDict[viewId].ResetAnalysis();
		}

		/// <summary>
		/// Views without a package report Stopped.
		/// </summary>
		public EnumAnalysisStatus GetCalculationStatus(string viewId)
		{
			EnumAnalysisStatus status = EnumAnalysisStatus.Stopped;
			if (m_viewCalculationPackageDict.ContainsKey(viewId))
			{
				status = m_viewCalculationPackageDict[viewId].CalculationStatus;
			}
			return status;
		}

		/// <summary>
		/// Returns null for views that have no package.
		/// </summary>
		public AnalysisPackage GetCalculationPackage(string viewId)
		{
			AnalysisPackage calcPackage = null;
			if (m_viewCalculationPackageDict.ContainsKey(viewId))
			{
				calcPackage = m_viewCalculationPackageDict[viewId];
			}
			return calcPackage;
		}

		/// <summary>
		/// The total number of points gathered in the last PreAnalysis, summed over the visible
		/// faces.
		/// </summary>
		public int TotalCPs
		{
			get;
			set;
		}

		/// <summary>
		/// Set when PreAnalysis starts gathering points.
		/// </summary>
		public DateTime StartTime
		{
			get;
			set;
		}

		public string WeatherFileName
		{
			get
			{
				return m_WeatherFileName;
			}
			set
			{
				m_WeatherFileName = value;
			}
		}

		/// <summary>
		/// Returns false, leaving the package unchanged, when the view has no analysis faces.
		/// Otherwise it registers the package for its view, asks it to start, fills it with points,
		/// configures its controller and returns true.
		/// </summary>
		private bool PreAnalysis(AnalysisPackage calcPackage)
		{
			List<CalculationPoint> calcPoints = new List<CalculationPoint>(1000);
			IList<Reference> faceRefs = calcPackage.Model.AnalyzeFacesMgr.GetViewAnalyzeFaces(calcPackage.View.UniqueId);
			if ((null == faceRefs) || (0 == faceRefs.Count))
				return false;

			calcPackage.InsolationForm = Singleton<Form_Insolation>.GetInstance();

			// A new controller is created for each run; PostAnalysisCallback disposes it.
			calcPackage.SolarAnalysisController = new SolarAnalysisController();
			calcPackage.Model.AnalysisMgr.SetCalculationPackage(calcPackage.View.UniqueId, calcPackage);

			calcPackage.StartAnalysis();

			View view = calcPackage.View;
			if (null != view)
			{
				UIMemoryModel memMdl = calcPackage.Model.UIMemoryModelMgr.GetMemoryModelForView(view);
				// Has the selection changed or the visualization not yet initialized?
				bool initializeVisualization = SpatialFieldManager.GetSpatialFieldManager(calcPackage.View) is null;
				// Visualization is rebuilt when no spatial field manager exists, when it is not
				// initialized, or when the stored measurement count differs from what the analysis
				// type needs.
				initializeVisualization = initializeVisualization || !calcPackage.Model.VisualizationMgr.IsInitialized(calcPackage.View)
					|| SpatialFieldManager.GetSpatialFieldManager(calcPackage.View).NumberOfMeasurements != VisualizationMgr.MeasurementCount(calcPackage.CalcSetting.AnalysisType);
				if (((null != memMdl) && (memMdl.SelectionChanged)) || (initializeVisualization))
					calcPackage.Model.VisualizationMgr.Initialize(calcPackage.View, faceRefs, calcPackage.CalcSetting);
			}

			TotalCPs = 0;
			StartTime = DateTime.Now;

			foreach (Reference faceRef in faceRefs)
			{
				// Faces hidden in the view contribute no points.
				if (FaceUtility.IsReferenceVisibleInView(calcPackage.View, faceRef))
				{
					List<CalculationPoint> faceCalcPoints = calcPackage.Model.CalculationPointMgr.GetCalculationPoints(faceRef, calcPackage.CalcSetting.Complexity);
					calcPoints.AddRange(faceCalcPoints);
					TotalCPs += faceCalcPoints.Count;
				}
			}

			calcPackage.CalculationPoints = calcPoints;

			SunAndShadowSettings ss = calcPackage.View.SunAndShadowSettings;
			double degToRad = Math.PI / 180.0;
			CumulativeSky cumSky = calcPackage.SolarAnalysisController.getCumulativeSky();
			// The time zone in hours becomes a longitude in radians at 15 degrees per hour: a zone
			// of -5 gives -75 degrees, about -1.309 radians.
			cumSky.setLocation((float)ss.Latitude, (float)ss.Longitude, (float)(ss.TimeZone * 15 * degToRad));
			// The north offset is the project position's angle at the origin.
			ProjectPosition position = ExtComCall.ActiveDocument.ActiveProjectLocation.GetProjectPosition(XYZ.Zero);
			cumSky.setNorthOffset((float)position.Angle);
			cumSky.setDaylightSavingTime(calcPackage.View.SunAndShadowSettings.UsesDST);
			calcPackage.SolarAnalysisController.setSolarCalculationMethod(calcPackage.CalcSetting.EnumCalculationMethod);

			// The weather file is loaded first, so the climate server values written next go into
			// its data.
			SetAnalysisWeather(calcPackage);
			SetWeatherDataFromGBSREST(calcPackage);
			SetAnalysisDateTime(calcPackage);

			return true;
		}


		/// <summary>
		/// Takes times and days from the calculation settings when the view has no sun settings or
		/// uses the Lighting type; otherwise it takes them from the view's sun settings through the
		/// form. Only each date's day of year is passed, with a fixed time step. Always returns
		/// true.
		/// </summary>
		private bool SetAnalysisDateTime(AnalysisPackage calcPackage)
		{
			var view = calcPackage.View;
			SunAndShadowSettings ss = view.SunAndShadowSettings;

			if ((null == ss) || (ss.SunAndShadowType == SunAndShadowType.Lighting))
			{
				calcPackage.SolarAnalysisController.setTimeSpec(calcPackage.CalcSetting.FloatStartTime, calcPackage.CalcSetting.FloatEndTime, CalculationSetting.TimeIncrement,
				calcPackage.CalcSetting.StartDate.DayOfYear, calcPackage.CalcSetting.EndDate.DayOfYear);
			}
			else
			{
				DateTime startDate;
				DateTime endDate;
				float startTimeFloat;
				float endTimeFloat;
				Form_Insolation formInsolation = Singleton<Form_Insolation>.GetInstance();
				formInsolation.ExtractValidSunSettingsValues(ss, out startDate, out endDate, out startTimeFloat, out endTimeFloat);
				calcPackage.SolarAnalysisController.setTimeSpec(startTimeFloat, endTimeFloat, CalculationSetting.TimeIncrement,
						startDate.DayOfYear, endDate.DayOfYear);
			}
			return true;
		}

		/// <summary>
		/// Uses the model's weather file when one is set. Otherwise it appends the setting's
		/// relative path to the folder above the assembly's folder, adding no separator. Throws
		/// FileNotFoundException when the controller cannot load the file.
		/// </summary>
		private void SetAnalysisWeather(AnalysisPackage calcPackage)
		{
			string weatherFilePathAndName = null;
			if (null != calcPackage.Model.WeatherDataFile)
			{
				weatherFilePathAndName = calcPackage.Model.WeatherDataFile;
			}
			else
			{
				string assemblyPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
				string AssemblyFolderPath = System.IO.Path.GetDirectoryName(assemblyPath);
				// Cutting the assembly folder at its last backslash gives its parent folder.
				string rootDataFolderPath = AssemblyFolderPath.Substring(0, AssemblyFolderPath.LastIndexOf('\\'));
				weatherFilePathAndName = rootDataFolderPath + calcPackage.CalcSetting.WeatherDataFilePath;
			}
			EnumResultLoadWeatherData resultLoadWeaherData = EnumResultLoadWeatherData.LOADED_WEATHER_OK;
			if (!calcPackage.SolarAnalysisController.setWeatherFile(weatherFilePathAndName, ref resultLoadWeaherData))
			{
				// throw exception here
				throw new FileNotFoundException(Properties.Resources.WeatherFileNotFound);
			}
		}

		/// <summary>
		/// Overwrites direct and diffuse radiation with hourly climate server data for days 1 to
		/// 365, stored at zero-based day index doy - 1. Nothing happens when the station name is
		/// empty or the server data misses a day. A failure keeps the values from the weather file.
		/// </summary>
		private void SetWeatherDataFromGBSREST(AnalysisPackage calcPackage)
		{
			if (calcPackage.Model.WeatherStationName != string.Empty)
			{
				string wmoString = "";
				string[] fields = calcPackage.Model.WeatherStationName.Split('_');
				// A name with exactly one underscore yields its first part as the WMO id; any
				// other name leaves the id empty, and the load is still called with it.
				if (fields.Length == 2)
				{
					wmoString = fields[0];
				}
				try
				{
					bool loadGBSRESTData = calcPackage.Model.ClimateServerData.LoadWeatherData(wmoString);
					if (loadGBSRESTData && Enumerable.Range(1, 365).All(calcPackage.Model.ClimateServerData.WeatherDataByDays.ContainsKey))
					{
						WeatherData midasWeatherFile = calcPackage.SolarAnalysisController.getWeatherData();

						Dictionary<int, IList<WeatherDataHour>> weatherDataByDays = calcPackage.Model.ClimateServerData.WeatherDataByDays;
						for (int doy = 1; doy <= 365; doy++)
						{
							IList<WeatherDataHour> wdh = weatherDataByDays[doy];
							// Hour index i follows the order of the server's list for that day.
							for (int i = 0; i < wdh.Count; i++)
							{
								midasWeatherFile.setHourlyDirectRad(doy - 1, i, (float)wdh[i].dni);
								midasWeatherFile.setHourlyDiffuseRad(doy - 1, i, (float)wdh[i].dhi);
							}
						}
					}
				}
				catch { }
			}
		}

		/// <summary>
		/// Overwrites any package already stored for the view.
		/// </summary>
		private void SetCalculationPackage(string viewId, AnalysisPackage analysisPackage)
		{
			m_viewCalculationPackageDict[viewId] = analysisPackage;
		}

		/// <summary>
		/// The worker body claims points in batches of up to five and computes each point's
		/// insolation. It runs until no unclaimed points remain, the run is stopped or completed,
		/// or all points are finished.
		/// </summary>
		private void AnalyzeThreadProc(object param)
		{
			DateTime startTime = DateTime.Now;

			// get thread index
			int myThreadIndex;
			lock (m_ThreadIndexLockObj)
			{
				// This index is passed to updateShadingMask and is distinct for each worker in a
				// run.
				myThreadIndex = m_nNextThreadIndex++;
			}

			AnalysisPackage calcPackage = param as AnalysisPackage;

			// CurCPIndex is read here without the lock; it is checked again under the lock before
			// a point is claimed.
			while (calcPackage.CurCPIndex < calcPackage.CalculationPoints.Count)
			{
				if (calcPackage.IsStopped())
				{
					return;
				}
				// Paused workers poll every 100 ms instead of exiting, so ContinueAnalysis resumes
				// them.
				if (calcPackage.IsPaused())
				{
					Thread.Sleep(100);
					continue;
				}
				CalculationPoint[] calcPoints = new CalculationPoint[5];
				int[] calcPointIndex = new int[5];
				bool UIMode = ExtComCall.IsUIMode();

				lock (m_NextCPIndexLockObj)
				{
					while (calcPackage.CurCPIndex < calcPackage.CalculationPoints.Count)
					{
						calcPointIndex[0] = calcPackage.CurCPIndex;
						calcPoints[0] = calcPackage.CalculationPoints[calcPointIndex[0]];
						calcPackage.CurCPIndex++;
						// Outside PRECISE mode, a point that already has a mask needs no mask
						// work, so it is finished inside the lock. Any other point ends this loop
						// and stays in slot 0.
						if ((calcPackage.CalcSetting.EnumCalculationMethod != EnumCalculationMethod.PRECISE)
								&& calcPoints[0].hasShadingMask())
						{
							calcPoints[0].calculateInsolation(calcPackage.SolarAnalysisController);
							lock (m_FinishCountLockObj)
							{
								calcPackage.FinishCPCount++;
							}
							// The thread that completes the last point posts post-processing in UI
							// mode and releases the waiting caller.
							if (calcPackage.FinishCPCount >= calcPackage.CalculationPoints.Count)
							{
								if (UIMode) calcPackage.InsolationForm.BeginInvoke(new PostAnalysis(PostAnalysisCallback), calcPackage);
								m_ThreadsFinishedEvent.Set();
								return;
							}
						}
						else
						{
							break;
						}
					}
					// Slots 1 to 4 take the next points in order; near the end the remaining slots
					// stay null. Example: with 3 points left after slot 0, slots 1 to 3 are filled
					// and slot 4 stays null.
					int k = 1;
					while (calcPackage.CurCPIndex < calcPackage.CalculationPoints.Count && k < calcPoints.Length)
					{
						calcPointIndex[k] = calcPackage.CurCPIndex;
						calcPoints[k] = calcPackage.CalculationPoints[calcPointIndex[k]];
						k++;
						calcPackage.CurCPIndex++;
					}
				}
				int finishCount = 0;
				for (int i = 0; i < calcPoints.Length; i++)
				{
					if (calcPoints[i] != null)
					{
						if (calcPackage.IsStopped())
						{
							return;
						}
						// Masks are computed outside the lock, so several workers can build masks
						// in parallel.
						if (!calcPoints[i].hasShadingMask())
						{
							calcPoints[i].updateShadingMask(myThreadIndex, calcPointIndex[i]);
						}

						calcPoints[i].calculateInsolation(calcPackage.SolarAnalysisController);
						finishCount++;
					}
				}

				// Finished points are counted under their own lock, and progress is pushed to the
				// form only in UI mode.
				if (finishCount > 0)
				{
					bool finished;
					lock (m_FinishCountLockObj)
					{
						calcPackage.FinishCPCount += finishCount;
						finished = calcPackage.FinishCPCount >= calcPackage.CalculationPoints.Count;
					}
					if (UIMode)
					{
						calcPackage.InsolationForm.BeginInvoke(new UpdateAnalysisProgress(UpdateAnalysisProgressCallBack), calcPackage);
					}
					// Outside UI mode the event alone signals completion, and DoAnalyze then runs
					// post-processing itself.
					if (finished)
					{
						if (UIMode)
							calcPackage.InsolationForm.BeginInvoke(new PostAnalysis(PostAnalysisCallback), calcPackage);
						m_ThreadsFinishedEvent.Set();
					}
				}
			}
		}

		/// <summary>
		/// Runs on the form's thread. It updates at most about every 100 ms, except at 100%, and
		/// only for the form's active view and a changed percentage. The timestamp advances even
		/// when the view is not active.
		/// </summary>
		private void UpdateAnalysisProgressCallBack(AnalysisPackage calcPackage)
		{
			if (calcPackage.IsStopped())
				return;
			int progress = calcPackage.GetAnalysisProgress();
			if ((DateTime.Now - m_lastUpdateProgressTime).TotalMilliseconds > 100 || progress == 100)
			{
				if (calcPackage.View.UniqueId == calcPackage.InsolationForm.ActiveView.UniqueId)
				{
					if (m_nLastProgress != progress)
					{
						m_nLastProgress = progress;
						calcPackage.InsolationForm.SetCalculationProgress(m_nLastProgress);
						calcPackage.InsolationForm.UpdateEstimatedCalculationTime(false);
					}
				}
				m_lastUpdateProgressTime = DateTime.Now;
			}
		}

		/// <summary>
		/// Disposes the package's controller at the end, even if a step throws. It requests a
		/// display update for the view, stops the model's analysis, and clears the document's
		/// shading-mask-changed flag and the view's selection-changed flag.
		/// </summary>
		private void PostAnalysisCallback(AnalysisPackage calcPackage)
		{
			using (calcPackage.SolarAnalysisController)
			{
				View view = calcPackage.View;
				if (null != view)
				{
					calcPackage.Model.ExternalEventMgr.Raise(ExternalEventTaskType.UpdateDisplay, view, calcPackage.CalcSetting);
				}

				calcPackage.Model.StopAnalysis(true);
				calcPackage.Model.SetShadingMaskChangedSinceAnalysis(Persistence.ReadDocumentIdentifier(view.Document), false);

				UIMemoryModel memMdl = calcPackage.Model.UIMemoryModelMgr.GetMemoryModelForView(view);
				if (null != memMdl)
					memMdl.SelectionChanged = false;
			}
		}
	}
}
