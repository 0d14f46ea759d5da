using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;

namespace InsolationAnalysis
{
    /// <summary>
    /// Forward ViewDisplayStyleChanged event from DocumentMgr to UI
    /// </summary>
    public class UIMemoryModel : IDisposable
    {
        #region Class Member Variables
        /// <summary>
        /// The view that the UIMemoryModel stores information for.
        /// </summary>
        private View m_View = null;

        /// <summary>
        /// The viewId for the associated view.
        /// </summary>
        private ElementId m_ViewId = null;
        /// <summary>
        /// The dynamic model instance that drives the application.
        /// </summary>
        private InsolationAnalysisModel m_Model = null;
        /// <summary>
        /// The id for the last display style.
        /// </summary>
        private ElementId m_LastDisplayStyleId = ElementId.InvalidElementId;
        /// <summary>
        /// The id for the last Sun Settings.
        /// </summary>
        private ElementId m_LastSunSettingsId = ElementId.InvalidElementId;
        /// <summary>
        /// Settings for the current calculation.
        /// </summary>
        private CalculationSetting m_CalcSetting = new CalculationSetting();
        /// <summary>
        /// The status of the analysis process.
        /// </summary>
        private EnumAnalysisStatus m_CalculationStatus = EnumAnalysisStatus.Stopped;
        /// <summary>
        /// The most recently selected faces.
        /// </summary>
        private IList<Reference> m_LastSelectedFaces = new List<Reference>();
        /// <summary>
        /// The elementIds associated with previously selected references.
        /// </summary>
        private IList<ElementId> m_LastSelectedFacesRelatedElementIds = new List<ElementId>();
        /// <summary>
        /// The percentage of the analysis that has completed.
        /// </summary>
        private int m_CalculationProgress;
        /// <summary>
        /// Flag to denote if the ui is expecting users to select faces to analyze.
        /// </summary>
        private bool m_IsInSelectFacesMode;
        #endregion

        /// <summary>
        /// This is a flag used to tell when the document manager (or some other class) is in the process of calling SaveSettingsToView() - 
        /// which happens in an event listener in DocumentMgr - so we don't redundantly call SaveSettingstoView 
        /// (which happens by even more event listeners)
        /// </summary>
        private bool m_IsSavingSettingsToView;

        /// <summary>
        /// Flag set to true if the user has changed the valid face selection, so we can redo analysis on live refresh.
        /// </summary>
        private bool m_SelectionChanged;

        /// <summary>
        /// Initializes a new instance of the UIMemoryModel class.
        /// </summary>
        /// <param name="model">The model instance driving the app.</param>
        /// <param name="view">The view to memorize.</param>
        /// <param name="calcSetting">The calculation settings for the memorized view.</param>
        public UIMemoryModel(InsolationAnalysisModel model, View view, CalculationSetting calcSetting)
        {
            m_Model = model;
            m_View = view;
            // The id is cached so the event handlers can match incoming views by id.
            m_ViewId = view.Id;
            m_CalcSetting = calcSetting;

            // The model holds these handlers, so Dispose must be called to unhook them; otherwise
            // this instance stays alive and keeps reacting to events.
            m_Model.SunSettingsChanged += SunSettingsChanged;
            m_Model.DisplayStyleChanged += DisplayStyleChanged;
            m_Model.ActiveViewChanged += ActiveViewChanged;
        }

        /// <summary>
        /// Unsubscribe from the registered events.
        /// </summary>
        public void Dispose()
        {
            // Remove event hookups
            m_Model.SunSettingsChanged -= SunSettingsChanged;
            m_Model.DisplayStyleChanged -= DisplayStyleChanged;
            m_Model.ActiveViewChanged -= ActiveViewChanged;
        }

        /// <summary>
        /// Set the current selected faces to the UIMemoryModel
        /// </summary>
        /// <param name="selectedFaces">The selected faces.</param>
        public void SetSelectedFacesMap(IList<Reference> selectedFaces)
        {
            IList<Reference> validSelectedFaceRefs = new List<Reference>();
            // Ids and references are kept as parallel lists with matching indexes;
            // GetValidSelectedFaces depends on that alignment.
            m_LastSelectedFacesRelatedElementIds.Clear();
            // screen out invalid face references, may be caused by deleting view
            foreach (Reference faceRef in selectedFaces)
            {
                try
                {
                    // ElementId is read before either Add runs, so a reference that throws is left
                    // out of both lists and they stay aligned.
                    m_LastSelectedFacesRelatedElementIds.Add(faceRef.ElementId);
                    validSelectedFaceRefs.Add(faceRef);
                }
                catch
                {
                }
            }

            // The list is replaced, not changed in place, so a LastSelectedFaces list obtained
            // earlier keeps its old contents.
            m_LastSelectedFaces = validSelectedFaceRefs;
            // Marked as changed even when the new selection is empty.
            m_SelectionChanged = true;
        }

        /// <summary>
        /// Get all the faces which are selected by the user to be analyzed
        /// </summary>
        public IList<Reference> GetValidSelectedFaces()
        {
            // filter out the deleted faces
            // check if the instance has been deleted or not
            IList<ElementId> validSelectedFacesRelatedElementIds = new List<ElementId>();
            IList<Reference> validSelectedFaces = new List<Reference>();
            // A face survives only if its element still exists and the face is visible in the
            // view. Both lists are rebuilt together and stored back, so this query also prunes
            // state.
            for (int i = 0; i < m_LastSelectedFacesRelatedElementIds.Count; i++)
            {
                if (m_View.Document.GetElement(m_LastSelectedFacesRelatedElementIds[i]) != null
                        && FaceUtility.IsReferenceVisibleInView(m_View, m_LastSelectedFaces[i]))
                {
                    validSelectedFacesRelatedElementIds.Add(m_LastSelectedFacesRelatedElementIds[i]);
                    validSelectedFaces.Add(m_LastSelectedFaces[i]);
                }
            }
            m_LastSelectedFacesRelatedElementIds = validSelectedFacesRelatedElementIds;
            m_LastSelectedFaces = validSelectedFaces;
            return m_LastSelectedFaces;
        }

        /// <summary>
        /// Return true if any faces selected by the user for analysis with this UIMemoryModel are still valid in the model.
        /// </summary>
        public bool HasValidFaces()
        {
            // Calling this prunes deleted or hidden faces as a side effect.
            IList<Reference> faces = GetValidSelectedFaces();
            return faces.Count > 0;
        }

        /// <summary>
        /// Event handler for changes in the state of the analysis calculations.
        /// </summary>
        /// <param name="sender">The AnalysisPackage instance.</param>
        /// <param name="args">Status change information.</param>
        public void AnalysisPackage_StateChanged(object sender, AnalysisStateChangedEventArgs args)
        {
            // The dialog is refreshed only on a real status change. Progress returns to 0 only on
            // Stopped.
            if (args.status != m_CalculationStatus)
            {
                m_CalculationStatus = args.status;

                if (EnumAnalysisStatus.Stopped == m_CalculationStatus)
                {
                    m_CalculationProgress = 0;
                }
                var form = Singleton<Form_Insolation>.GetInstance();
                form.UpdateInsolationDialog(true);
                form.Refresh();
            }
        }

        #region AnalysisDataModel events

        /// <summary>
        /// Handles the EvtSunSettingsChanged events by calling UpdateDroplists()
        /// </summary>
        /// <param name="sender">The AnalysisDataModel</param>
        /// <param name="args">SunSettingsChangedEventArgs</param>
        private void SunSettingsChanged(object sender, SunSettingsChangedEventArgs args)
        {
            // show compass compare to whether this view changed
            if (args.view.Id == m_ViewId)
            {
                // Every memory model subscribes to the model's events, so only the instance for
                // the changed view updates the dialog.
                Form_Insolation form = Singleton<Form_Insolation>.GetInstance();
                form.UpdateSunSettings();
                m_Model.UpdateAnalysisResultsIfRequired(m_View, false);
            }
        }

        /// <summary>
        ///  Handles the EvtDisplayStyleChanged events by calling UpdateDroplists()
        /// </summary>
        /// <param name="sender">The AnalysisDataModel</param>
        /// <param name="args">DisplayStyleChangedEventArgs</param>
        private void DisplayStyleChanged(object sender, DisplayStyleChangedEventArgs args)
        {
            // verify the change is relevant to the currently selected view
            if (args.view.Id == m_ViewId)
            {
                Form_Insolation form = Singleton<Form_Insolation>.GetInstance();
                form.UpdateAnalysisDisplayStyles();
            }
        }

        /// <summary>
        /// Handles the EvtActiveViewChanged events by calling UpdateDroplists()
        /// </summary>
        /// <param name="sender">The AnalysisDataModel</param>
        /// <param name="args">ActiveViewChangedEventArgs</param>
        private void ActiveViewChanged(object sender, ActiveViewChangedEventArgs args)
        {
            // verify the change is relevant to the currently selected view
            if (args.view.Id == m_ViewId)
            {
                var form = Singleton<Form_Insolation>.GetInstance();
                // The display style id is only recorded here; CheckViewStyle below runs on every
                // activation of this view.
                if (m_LastDisplayStyleId != m_View.AnalysisDisplayStyleId)
                {
                    m_LastDisplayStyleId = m_View.AnalysisDisplayStyleId;
                }
                // The last id starts as InvalidElementId, so the first activation always refreshes
                // the sun settings; later activations refresh only when the view's sun settings
                // element differs.
                if (m_LastSunSettingsId != m_View.SunAndShadowSettings.Id)
                {
                    form.UpdateSunSettings();
                    m_LastSunSettingsId = m_View.SunAndShadowSettings.Id;
                }
                form.CheckViewStyle();
            }

        }
        #endregion

        /// <summary>
        /// Gets or sets the id for the last display style.
        /// </summary>
        public ElementId LastDisplayStyleId
        {
            get
            {
                return m_LastDisplayStyleId;
            }

            set
            {
                m_LastDisplayStyleId = value;
            }
        }

        /// <summary>
        /// Gets or sets the id for the last Sun Settings.
        /// </summary>
        public ElementId LastSunSettingsId
        {
            get
            {
                return m_LastSunSettingsId;
            }
            set
            {
                m_LastSunSettingsId = value;
            }
        }

        /// <summary>
        /// Gets the view associated with this instance.
        /// </summary>
        public View View
        {
            get
            {
                return m_View;
            }
        }

        /// <summary>
        /// Gets the calculation status.
        /// </summary>
        public EnumAnalysisStatus CalculationStatus
        {
            get
            {
                return m_CalculationStatus;
            }
        }

        /// <summary>
        /// Gets or sets the calculation settings for this view.
        /// </summary>
        public CalculationSetting CalcSetting
        {
            get
            {
                return m_CalcSetting;
            }

            set
            {
                m_CalcSetting = value;
            }
        }

        /// <summary>
        /// Gets or sets the calculation Progress.
        /// </summary>
        public int CalculationProgress
        {
            get
            {
                return m_CalculationProgress;
            }

            set
            {
                m_CalculationProgress = value;
            }
        }

        /// <summary>
        /// Gets or sets the Booling indicating whether we're in select faces mode.
        /// </summary>
        public bool IsInSelectFacesMode
        {
            get
            {
                return m_IsInSelectFacesMode;
            }

            set
            {
                m_IsInSelectFacesMode = value;
            }
        }

        /// <summary>
        /// Gets or sets the Booling indicating whether we're in the middle of saving the settings to view.
        /// </summary>
        public bool IsSavingSettingsToView
        {
            get
            {
                return m_IsSavingSettingsToView;
            }

            set
            {
                m_IsSavingSettingsToView = value;
            }
        }

        /// <summary>
        ///  Gets the selected face references.
        /// </summary>
        public IList<Reference> LastSelectedFaces
        {
            get
            {
                return m_LastSelectedFaces;
            }
        }

        /// <summary>
        /// Gets or sets the flag, a boolean value, indicating whether the user has changed the faces selection.
        /// </summary>
        public bool SelectionChanged
        {
            get
            {
                return m_SelectionChanged;
            }
            set
            {
                m_SelectionChanged = value;
            }
        }


    }
}
