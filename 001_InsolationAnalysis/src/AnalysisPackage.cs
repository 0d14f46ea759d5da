/*
 * Holds the state of one view's analysis run: the model, view and settings, the calculation
 * points, the solar controller, and the claim and finish counters that workers advance. A status
 * machine moves Stopped or Completed to InProgress, InProgress to Paused, Completed or Stopped,
 * and Paused back to InProgress or to Stopped. Each move raises AnalysisStateChanged, to which the
 * view's UI memory model is subscribed in the constructor.
 */
#region Header
using Autodesk.Revit.DB;
using Autodesk.Ecotect.EcotectAPI;

using System;
using System.Collections.Generic;
#endregion
#region Namespaces
#endregion

namespace InsolationAnalysis
{
	public class AnalysisPackage : IDisposable
	{
		private InsolationAnalysisModel m_Model;
		private View m_View;
		private ElementId m_ViewId;
		private CalculationSetting m_CalcSetting;
		private List<CalculationPoint> m_CPs;
		private bool m_bMultiThread;
		private SiteLocation m_Location;
		private Form_Insolation m_Form;
		private SolarAnalysisController m_solarAnalysisController;
		/// <summary>
		/// Starts as Stopped and is changed only by the transition methods below.
		/// </summary>
		private EnumAnalysisStatus m_CalculationStatus = EnumAnalysisStatus.Stopped;
		/// <summary>
		/// Index of the next unclaimed point; AnalysisMgr guards it with its own lock.
		/// </summary>
		private int m_CurCPIndex;
		/// <summary>
		/// Number of points finished so far; guarded by AnalysisMgr's finish-count lock.
		/// </summary>
		private int m_FinishCPCount;


		private event AnalysisStateChangedEventHandler AnalysisStateChanged;

		/// <summary>
		/// Subscribes the view's UI memory model, when one is found, to state changes.
		/// </summary>
		public AnalysisPackage(InsolationAnalysisModel model, View view, CalculationSetting calcSetting)
		{
			m_Model = model;
			m_View = view;
			m_ViewId = view.Id;
			m_CalcSetting = calcSetting;

			UIMemoryModel memModel = this.GetUIMemoryModel();
			if (null != memModel)
				this.AnalysisStateChanged += new AnalysisStateChangedEventHandler(memModel.AnalysisPackage_StateChanged);
		}

		/// <summary>
		/// Unsubscribes with a new delegate, which removes the earlier one because delegates
		/// compare equal by target and method.
		/// </summary>
		public void Dispose()
		{
			UIMemoryModel memModel = this.GetUIMemoryModel();
			if (null != memModel)
				this.AnalysisStateChanged -= new AnalysisStateChangedEventHandler(memModel.AnalysisPackage_StateChanged);
		}

		public InsolationAnalysisModel Model
		{
			get { return m_Model; }
		}

		public View View
		{
			get { return m_View; }
		}

		public ElementId ViewId
		{
			get { return m_ViewId; }
		}

		public CalculationSetting CalcSetting
		{
			get { return m_CalcSetting; }
		}

		public EnumAnalysisStatus CalculationStatus
		{
			get { return m_CalculationStatus; }
		}

		public List<CalculationPoint> CalculationPoints
		{
			get { return m_CPs; }
			set { m_CPs = value; }
		}

		public bool MultiThread
		{
			get { return m_bMultiThread; }
			set { m_bMultiThread = value; }
		}

		public Form_Insolation InsolationForm
		{
			get { return m_Form; }
			set { m_Form = value; }
		}

		public SiteLocation Location
		{
			get { return m_Location; }
			set { m_Location = value; }
		}

		public SolarAnalysisController SolarAnalysisController
		{
			get { return m_solarAnalysisController; }
			set { m_solarAnalysisController = value; }
		}



		public int CurCPIndex
		{
			get { return m_CurCPIndex; }
			set { m_CurCPIndex = value; }
		}

		public int FinishCPCount
		{
			get { return m_FinishCPCount; }
			set { m_FinishCPCount = value; }
		}

		/// <summary>
		/// Adds one before dividing, so the figure reaches 100 one point early: 49 of 100 finished
		/// gives 50, and 99 of 100 gives 100. The result is capped at 100 and stays 0 while the
		/// point list is null.
		/// </summary>
		public int GetAnalysisProgress()
		{
			int progress = 0;
			if (m_CPs != null)
			{
				progress = (m_FinishCPCount + 1) * 100 / m_CPs.Count;
				if (progress > 100)
				{
					progress = 100;
				}
			}
			return progress;
		}

		/// <summary>
		/// Looks up the memory model by the view's UniqueId.
		/// </summary>
		private UIMemoryModel GetUIMemoryModel()
		{
			return m_Model.UIMemoryModelMgr.View_UIMemoryModel_Dict[m_View.UniqueId];
		}

		protected virtual void OnAnalysisStateChanged(AnalysisStateChangedEventArgs args)
		{
			if (AnalysisStateChanged != null)
				AnalysisStateChanged(this, args);
		}

		/// <summary>
		/// Starts only from Stopped or Completed, and only when the view's memory model has valid
		/// faces; otherwise it returns false without notifying.
		/// </summary>
		public bool StartAnalysis()
		{
			switch (m_CalculationStatus)
			{
				case EnumAnalysisStatus.Stopped:
				case EnumAnalysisStatus.Completed:

					if (IsReadyForAnalysis())
					{
						m_CalculationStatus = EnumAnalysisStatus.InProgress;
						OnAnalysisStateChanged(new AnalysisStateChangedEventArgs(m_CalculationStatus));
						return true;
					}
					break;
			}
			return false;
		}

		/// <summary>
		/// Workers see the Stopped status through IsStopped and exit.
		/// </summary>
		public bool StopAnalysis()
		{
			switch (m_CalculationStatus)
			{
				case EnumAnalysisStatus.InProgress:
				case EnumAnalysisStatus.Paused:
					m_CalculationStatus = EnumAnalysisStatus.Stopped;
					OnAnalysisStateChanged(new AnalysisStateChangedEventArgs(m_CalculationStatus));
					return true;
			}
			return false;
		}

		/// <summary>
		/// Completed is reachable only from InProgress, and IsStopped then also returns true.
		/// </summary>
		public bool FinishAnalysis()
		{
			switch (m_CalculationStatus)
			{
				case EnumAnalysisStatus.InProgress:
					m_CalculationStatus = EnumAnalysisStatus.Completed;
					OnAnalysisStateChanged(new AnalysisStateChangedEventArgs(m_CalculationStatus));
					return true;
			}
			return false;
		}

		/// <summary>
		/// Any state ends as Stopped. Listeners are notified only when the old state was not
		/// Stopped.
		/// </summary>
		public bool ResetAnalysis()
		{
			switch (m_CalculationStatus)
			{
				case EnumAnalysisStatus.Stopped:
				case EnumAnalysisStatus.InProgress:
				case EnumAnalysisStatus.Completed:
				case EnumAnalysisStatus.Paused:
					EnumAnalysisStatus oldStatus = m_CalculationStatus;
					m_CalculationStatus = EnumAnalysisStatus.Stopped;
					if (oldStatus != EnumAnalysisStatus.Stopped)
						OnAnalysisStateChanged(new AnalysisStateChangedEventArgs(m_CalculationStatus));
					return true;
			}
			return false;
		}

		public bool PauseAnalysis()
		{
			switch (m_CalculationStatus)
			{
				case EnumAnalysisStatus.InProgress:
					m_CalculationStatus = EnumAnalysisStatus.Paused;
					OnAnalysisStateChanged(new AnalysisStateChangedEventArgs(m_CalculationStatus));
					return true;
			}
			return false;
		}

		public bool ContinueAnalysis()
		{
			switch (m_CalculationStatus)
			{
				case EnumAnalysisStatus.Paused:
					m_CalculationStatus = EnumAnalysisStatus.InProgress;
					OnAnalysisStateChanged(new AnalysisStateChangedEventArgs(m_CalculationStatus));
					return true;
			}
			return false;
		}

		/// <summary>
		/// Completed counts as stopped, so workers also exit after completion.
		/// </summary>
		public bool IsStopped()
		{
			return ((m_CalculationStatus == EnumAnalysisStatus.Stopped) || (m_CalculationStatus == EnumAnalysisStatus.Completed));
		}

		public bool IsPaused()
		{
			return (m_CalculationStatus == EnumAnalysisStatus.Paused);
		}

		public bool IsCompleted()
		{
			return (m_CalculationStatus == EnumAnalysisStatus.Completed);
		}

		/// <summary>
		/// Ready when the view's memory model reports valid faces.
		/// </summary>
		public bool IsReadyForAnalysis()
		{
			UIMemoryModel memModel = GetUIMemoryModel();
			return memModel.HasValidFaces();
		}
	}
}
