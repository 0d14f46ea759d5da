/*
 * Hooks the insolation analysis tool into Revit. At startup it adds a ribbon button on the Analyze
 * tab, registers a mass updater and subscribes to document and view events; at shutdown it undoes
 * those registrations. The button, or a command binding, runs DoExecute, which shows one shared
 * Form_Insolation dialog, while AnalyzeView drives the same singleton model and dialog without
 * user input. Both paths cache the Revit application and document in static fields, and both give
 * the document an identifier through Persistence before the dialog switches to a view. Event
 * handlers keep the shared InsolationAnalysisModel in step with edits, mostly by marking the
 * document's shading mask as changed, resetting spatial field managers and clearing caches on
 * close or deletion. AnalyzeFacesPackage holds face lists and turns a minimum and maximum
 * calculation point spacing into a table keyed by complexity.
 */
using System;
using System.IO;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Drawing;
using System.Collections.Generic;
using System.Resources;
using Autodesk.Revit.DB;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI.Events;
using System.Linq;
using InsolationAnalysis.Properties;
using System.Windows.Forms;
using System.Reflection;
using System.Xml.Serialization;
using UIKit = Autodesk.Revit.UI;
using View = Autodesk.Revit.DB.View;
using TaskDialog = Autodesk.Revit.UI.TaskDialog;

namespace InsolationAnalysis
{
    // Keep this attribute on OUR command class - it isn't inherited from the interface and needs to be declared somewhere.
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    [Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
    [Autodesk.Revit.Attributes.Journaling(Autodesk.Revit.Attributes.JournalingMode.NoCommandData)]
    public class ExtComCall : IExternalCommand, IExternalApplication
    {
        #region Private Static Properties

        /// <summary>
        /// Full path of the executing add-in assembly, set once in the static constructor;
        /// AddRibbonButton passes it to PushButtonData so Revit can load the command class from
        /// this file.
        /// </summary>
        private static string m_AssemblyName;
        private static string m_AssemblyDirectory;

        /// <summary>
        /// Cached by DoExecute, InitializeAnalysisData and Application_ViewActivated; it stays null
        /// until one of them has run.
        /// </summary>
        private static Autodesk.Revit.ApplicationServices.Application m_RevitApp = null;
        public static Autodesk.Revit.ApplicationServices.Application Application
        {
            get { return m_RevitApp; }
        }

        /// <summary>
        /// Shared by every caller in the process and overwritten on each view activation, so it
        /// reflects the last document seen, not any particular one.
        /// </summary>
        private static Autodesk.Revit.DB.Document m_RevitDoc = null;
        public static Autodesk.Revit.DB.Document ActiveDocument
        {
            get { return m_RevitDoc; }
        }
        #endregion

        /// <summary>
        /// Set in OnStartup from the updater and needed again in OnShutdown to remove the same
        /// triggers and registration.
        /// </summary>
        private UpdaterId m_massUpdaterId;
        private MassDisplayTemporaryOverrideType m_lastKnownMode;

        /// <summary>
        /// Runs once, before any member is used, so the resource culture is fixed before the ribbon
        /// texts and dialogs are read from Properties.Resources.
        /// </summary>
        static ExtComCall()
        {
            m_AssemblyName = System.Reflection.Assembly.GetExecutingAssembly().Location;
            m_AssemblyDirectory = Path.GetDirectoryName(m_AssemblyName);

            // If there are no settings, or the stored language name is rejected by CultureInfo,
            // cultureInfo stays null.
            var appSettings = AppSettings.DeSerialize();
             System.Globalization.CultureInfo cultureInfo = null;

            if (appSettings != null)
            {
                try
                {
                    cultureInfo = new System.Globalization.CultureInfo(appSettings.m_language);
                }
                catch (ArgumentException)
                {
                    cultureInfo = null;
                }
                catch (Exception)
                {
                    cultureInfo = null;
                }
            }

            // A null Culture makes the generated resource class fall back to the current UI
            // culture, so an invalid language setting quietly gives the default strings.
            Properties.Resources.Culture = cultureInfo;
        }

        #region Private Methods

        /// <summary>
        /// Interactive entry point shared by Execute and Binding_Executed. The dialog is a
        /// singleton: if it is already visible, the setup is skipped and it is only brought to the
        /// front.
        /// </summary>
        public UIKit.Result DoExecute(Autodesk.Revit.UI.UIApplication app, Document doc, View view)
        {
            Form_Insolation dlg = Singleton<Form_Insolation>.GetInstance();
            if (!dlg.Visible)
            {
                // The Revit handles are stored before validation so that CheckViewStyle and the
                // later dialog calls work against this session and document.
                dlg.UIApplication = app;
                m_RevitApp = dlg.UIApplication.Application;
                m_RevitDoc = doc;
                // A failed view check shows its own warning; a true result from CheckViewStyle
                // also stops the command, and the dialog is then not shown.
                if (!CheckValidStateForAnalysis(view) || dlg.CheckViewStyle(view))
                {
                    return UIKit.Result.Cancelled;
                }
                // Must precede SwitchToView, which works with the document identifier.
                Persistence.InitializeDocumentIdentifier(m_RevitDoc);
                try
                {
                    // A failure while switching is reported to the user, but the dialog still
                    // opens so the user can pick another view.
                    dlg.SwitchToView(view);
                }
                catch (Exception ex)
                {
                    Autodesk.Revit.UI.TaskDialog.Show(Properties.Resources.Title, ex.Message);
                }
                dlg.ShowInTaskbar = false;
                // Shown modeless and owned by the Revit main window, so it stays above Revit
                // without blocking it; UpdateInsolationDialog(true) then fills the controls after
                // the window exists.
                dlg.Show(new WindowWrapper(app.MainWindowHandle));
                dlg.UpdateInsolationDialog(true);
            }
            dlg.Activate();
            return UIKit.Result.Succeeded;
        }

        /// <summary>
        /// Shared first step of AnalyzeView; unlike DoExecute it validates silently (showWarning
        /// false) and reports problems through the returned status.
        /// </summary>
        private static SolarAnalysisCalculationStatus InitializeAnalysisData(Autodesk.Revit.DB.Document doc, Autodesk.Revit.DB.View view)
        {
            if (view == null || !CheckValidStateForAnalysis(view, false))
            {
                return SolarAnalysisCalculationStatus.InvalidView;
            }

            m_RevitApp = doc.Application;
            m_RevitDoc = doc;

            Persistence.InitializeDocumentIdentifier(m_RevitDoc);

            InsolationAnalysisModel model = Singleton<InsolationAnalysisModel>.GetInstance();
            // Without usable weather data nothing can be analyzed, so this failure ends the run
            // before the dialog or model is touched.
            if (!model.UpdateWeatherFile(m_RevitDoc))
            {
                return SolarAnalysisCalculationStatus.UnavailableWeatherData;
            }

            return SolarAnalysisCalculationStatus.Success;
        }

        /// <summary>
        /// Non-interactive analysis. Steps run in a fixed order: initialize, switch the dialog to
        /// the view, fix sun settings, request the display style, register a fresh memory model,
        /// select faces, then analyze.
        /// </summary>
        public static SolarAnalysisCalculationStatus AnalyzeView(Autodesk.Revit.DB.Document doc,
                                                                 Autodesk.Revit.DB.View view,
                                                                 SolarAnalysisSettings settings)
        {
            var initializationValue = InitializeAnalysisData(doc, view);
            if (initializationValue != SolarAnalysisCalculationStatus.Success)
            {
                return initializationValue;
            }

            // Open dialog and update data
            Form_Insolation dlg = Singleton<Form_Insolation>.GetInstance();
            // Switch to view
            dlg.SwitchToView(view);
            // Check and change sun settings
            dlg.CheckAndChangeSunSettings(view);

            // Sent with the style name through the external event; the name depends only on
            // whether the analysis type is Insolation or the other type.
            int nDisplayStyle = 1;
            string displayStyleName = settings.AnalysisType == EAnalysisType.Insolation
                ? Resources.AVFStyle_SolarAnalysisDefault
                : Resources.AVFStyle_SolarAnalysisPVDefault; 

            // Get the UI control
            InsolationAnalysisModel model = Singleton<InsolationAnalysisModel>.GetInstance();

            // Work that needs a valid Revit API context is queued on the external event manager
            // instead of being done here.
            model.ExternalEventMgr.Raise(ExternalEventTaskType.SelectDisplayStyle, nDisplayStyle, displayStyleName);

            // Update the memory model
            CalculationSetting CalcSetting = settings.ConvertToCalculationSetting();

            // Any memory model already stored for this view's UniqueId is replaced, so earlier
            // per-view UI state is dropped.
            UIMemoryModel CurUIMemoryModel = new UIMemoryModel(model, view, CalcSetting);

            model.UIMemoryModelMgr.View_UIMemoryModel_Dict[view.UniqueId] = CurUIMemoryModel;
            model.UIMemoryModelMgr.LastInsolationSupportedView = view;

            SurfaceSelectionMgr FaceMgr = Singleton<SurfaceSelectionMgr>.GetInstance();

            // Select faces

            if (!FaceMgr.SelectSurfacesOfType(view, settings.SurfaceSelection))
            {
                // The new memory model stays registered even when no surfaces of the requested
                // type are found.
                return SolarAnalysisCalculationStatus.InvalidGeometryFaceSelection;
            }

            // Calculate
            model.Analyze(view, CalcSetting);

            // Return the result
            return SolarAnalysisCalculationStatus.Success;
        }

        /// <summary>
        /// Silent check for callers: true only when the view passes the plugin checks and at least
        /// one surface of any type is found in it.
        /// </summary>
        public static bool IsValidViewForAnalysis(Autodesk.Revit.DB.View view)
        {
            if (!CheckValidStateForAnalysis(view, false))
            {
                return false;
            }

            SurfaceSelectionMgr FaceMgr = Singleton<SurfaceSelectionMgr>.GetInstance();
            IList<Reference> faces = FaceMgr.GetSurfacesOfType(view, ESurfaceSelection.Any);
            return faces.Count() > 0;
        }

        /// <summary>
        /// The dialog's visibility tells whether the tool is running interactively.
        /// </summary>
        public static bool IsUIMode()
        {
            Form_Insolation dlg = Singleton<Form_Insolation>.GetInstance();
            return dlg.Visible;
        }

        #endregion

        #region IExternalCommand Members

        /// <summary>
        /// Revit command entry point. Nothing is shown in a FedRAMP environment, and any exception
        /// thrown while launching becomes Result.Failed with no message set.
        /// </summary>
        public Autodesk.Revit.UI.Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (Autodesk.Revit.UI.FedRampSupportService.CheckFedRampEnvironment(true))
            {
                return UIKit.Result.Cancelled;
            }

            var returnVal = UIKit.Result.Succeeded;
            try
            {
                UIApplication app = null;
                Document doc = null;
                View view = null;
                // A null commandData or view leaves app, doc and view null and passes them on to
                // DoExecute as they are.
                if (commandData != null)
                {
                    app = commandData.Application;
                    view = commandData.View;
                    if (view != null)
                    {
                        doc = view.Document;
                    }
                }

                returnVal = this.DoExecute(app, doc, view);
            }
            catch
            {
                returnVal = UIKit.Result.Failed;
            }
            return returnVal;
        }

        #endregion

        #region IExternalApplication Members

        /// <summary>
        /// Detaches exactly what OnStartup attached, using the stored updater id; the four event
        /// handlers must match those added there.
        /// </summary>
        public Autodesk.Revit.UI.Result OnShutdown(UIControlledApplication application)
        {
            UpdaterRegistry.RemoveAllTriggers(m_massUpdaterId);
            UpdaterRegistry.UnregisterUpdater(m_massUpdaterId);

            application.ControlledApplication.DocumentClosed -= ControlledApplication_DocumentClosed;
            application.ControlledApplication.DocumentClosing -= ControlledApplication_Documentclosing;
            application.ViewActivated -= Application_ViewActivated;
            application.ControlledApplication.DocumentChanged -= ControlledApplication_DocumentChanged;
            return Autodesk.Revit.UI.Result.Succeeded;
        }

        /// <summary>
        /// Order matters: the ribbon button first, then the updater id is read so it can be used
        /// for registration and triggers, then the event hooks, then the model gets the
        /// UIControlledApplication.
        /// </summary>
        public Autodesk.Revit.UI.Result OnStartup(UIControlledApplication application)
        {
            // Add solar insolation analysis button
            AddRibbonButton(application);

            // Register a mass updater
            MassUpdater massUpdater = new MassUpdater(application.ActiveAddInId);

            // The trigger fires when mass geometry changes and when mass elements are added or
            // deleted; the three change types are merged into one.
            ChangeType changeType = ChangeType.ConcatenateChangeTypes(
                Element.GetChangeTypeGeometry(),
                Element.GetChangeTypeElementAddition());
            changeType = ChangeType.ConcatenateChangeTypes(changeType,
                Element.GetChangeTypeElementDeletion());
            m_massUpdaterId = massUpdater.GetUpdaterId();

            // Registered as optional, so documents can still be opened without a warning when this
            // add-in is not loaded.
            UpdaterRegistry.RegisterUpdater(massUpdater, true);
            UpdaterRegistry.AddTrigger(m_massUpdaterId, new ElementCategoryFilter(BuiltInCategory.OST_Mass), changeType);

            application.ControlledApplication.DocumentClosed += ControlledApplication_DocumentClosed;
            application.ControlledApplication.DocumentClosing += ControlledApplication_Documentclosing;
            application.ViewActivated += Application_ViewActivated;
            application.ControlledApplication.DocumentChanged += ControlledApplication_DocumentChanged;

            InsolationAnalysisModel model = Singleton<InsolationAnalysisModel>.GetInstance();
            model.UIControlledApplication = application;

            // Reads the mode for whichever document is cached in the static field at this point.
            m_lastKnownMode = MassVisualizationModeUtility.GetCurrentMode(ActiveDocument);

            return UIKit.Result.Succeeded;
        }

        /// <summary>
        /// Reuses a panel with the resource name if one already exists on the Analyze tab, so a
        /// second call adds its button there instead of creating a duplicate panel.
        /// </summary>
        protected void AddRibbonButton(UIControlledApplication application)
        {
            // find ribbon panel
            UIKit.RibbonPanel ribbonPanel = null;

            // Panels are matched by their localized name from the resources, so the lookup follows
            // the culture chosen in the static constructor.
            IList<UIKit.RibbonPanel> panels = application.GetRibbonPanels(UIKit.Tab.Analyze);
            foreach (var panel in panels)
            {
                if (panel.Name == Properties.Resources.RibbonPanel)
                {
                    ribbonPanel = panel;
                    break;
                }
            }

            //Create new Ribbon Panel
            if (ribbonPanel == null)
                ribbonPanel = application.CreateRibbonPanel(UIKit.Tab.Analyze, Properties.Resources.RibbonPanel);

            //Create Push Button Data
            PushButtonData buttonData = new PushButtonData(
                Properties.Resources.RibbonButtonName, Properties.Resources.RibbonButtonText, m_AssemblyName, "InsolationAnalysis.ExtComCall");

            // The icon is turned into a GDI bitmap and then into a WPF BitmapSource, because Revit
            // ribbon images take WPF images; the same image is used for the large and small sizes.
            Icon btnIcon = Properties.Resources.InsolationAnalysis;
            BitmapSource bitmapSource = Imaging.CreateBitmapSourceFromHBitmap(btnIcon.ToBitmap().GetHbitmap(), IntPtr.Zero,
                System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());

            // Both sizes share one BitmapSource, so Revit scales it where needed.
            buttonData.LargeImage = bitmapSource;
            buttonData.Image = bitmapSource;

            // Add contextual help reference
            ContextualHelp contextualHelp = new ContextualHelp(ContextualHelpType.ChmFile, Properties.Resources.HelpLink);
            // Help for the button is taken from a CHM file named in the resources.
            buttonData.SetContextualHelp(contextualHelp);

            // Push Button
            PushButton pushButton = ribbonPanel.AddItem(buttonData) as PushButton;
            // The AddItem result is cast to PushButton before the tooltip is set, since AddItem
            // was given PushButtonData.
            pushButton.ToolTip = Properties.Resources.RibbonTooltip;
        }

        /// <summary>
        /// Command binding handler: sender is taken to be the UIApplication, and the active view of
        /// the active UI document is analyzed through the same DoExecute path as the ribbon button.
        /// </summary>
        public void Binding_Executed(object sender, ExecutedEventArgs e)
        {
            UIApplication uiApp = sender as UIApplication;
            DoExecute(uiApp, e.ActiveDocument, uiApp.ActiveUIDocument.ActiveView);
        }

        /// <summary>
        /// The command stays disabled unless there is an active project (not family) document with
        /// an active view; any missing link in that chain leaves CanExecute false.
        /// </summary>
        public void Binding_CanExecute(object sender, CanExecuteEventArgs e)
        {
            e.CanExecute = false;

            UIApplication uiApp = sender as UIApplication;
            if (uiApp != null && uiApp.ActiveUIDocument != null && uiApp.ActiveUIDocument.ActiveView != null)
            {
                Document doc = uiApp.ActiveUIDocument.Document;
                if (doc != null && !doc.IsFamilyDocument)
                {
                    e.CanExecute = true;
                }
            }
        }

        /// <summary>
        /// Family documents never receive an identifier here, so they are skipped. For projects,
        /// analysis is stopped before the document cache is cleared, then the cache of every
        /// supported view is cleared by UniqueId.
        /// </summary>
        private void ControlledApplication_Documentclosing(object sender, DocumentClosingEventArgs e)
        {
            InsolationAnalysisModel model = Singleton<InsolationAnalysisModel>.GetInstance();

            Document doc = e.Document;

            //Return early for family documents as we don't have any special identifier handling yet
            if (doc.IsFamilyDocument)
                return;

            model.StopAnalysisOnDocument(Persistence.ReadDocumentIdentifier(doc));

            model.ClearDocumentRelatedCache(Persistence.ReadDocumentIdentifier(doc));

            FilteredElementCollector filterView = new FilteredElementCollector(doc);
            // All non-type View elements are collected, not only open ones, because caches are
            // kept per view and any supported view may hold one.
            IList<Autodesk.Revit.DB.View> viewList = filterView.WhereElementIsNotElementType().OfClass(typeof(Autodesk.Revit.DB.View))
                                                  .Cast<Autodesk.Revit.DB.View>().ToList();
            foreach (Autodesk.Revit.DB.View view in viewList)
            {
                if (ViewUtility.DoesViewSupportPlugin(view) == EnumViewSupported.Valid)
                {
                    model.ClearViewRelatedCache(view.UniqueId);
                }
            }
        }

        /// <summary>
        /// The dialog is hidden only once no documents are left open; closing one of several
        /// documents leaves it visible.
        /// </summary>
        private void ControlledApplication_DocumentClosed(object sender, DocumentClosedEventArgs e)
        {
            Form_Insolation dlg = Singleton<Form_Insolation>.GetInstance();
            if (dlg.Visible)
            {
                // close the dialog
                if (dlg.UIApplication.Application.Documents.Size <= 0)
                {
                    dlg.HideDialog();
                }
            }
        }

        /// <summary>
        /// Points the dialog and cached document at the newly active view's document. Any view
        /// switch marks that document's shading mask as changed, so results are checked again.
        /// </summary>
        private void Application_ViewActivated(object sender, ViewActivatedEventArgs e)
        {
            View NewView = e.CurrentActiveView;
            Form_Insolation dlg = Singleton<Form_Insolation>.GetInstance();
            dlg.Application = NewView.Document.Application;
            m_RevitDoc = NewView.Document;

            InsolationAnalysisModel m_InsolationAnalysisModel = Singleton<InsolationAnalysisModel>.GetInstance();
            string docId = Persistence.ReadDocumentIdentifier(NewView.Document);
            // Documents without an identifier yet are skipped, since their state cannot be keyed.
            if (!string.IsNullOrEmpty(docId))
            {
                m_InsolationAnalysisModel.SetShadingMaskChangedSinceAnalysis(docId, true);
            }

            // Face selection does not survive a view switch: the user is warned and select-faces
            // mode is turned off on the previous view's memory model, if it has one.
            if (dlg.SelectionMode)
            {
                var taskDialog = new TaskDialog(Properties.Resources.SelectionError)
                {
                    TitleAutoPrefix = false,
                    AllowCancellation = false,
                    MainInstruction = Properties.Resources.SelectionErrorMessage
                };
                taskDialog.Show(); 

                UIMemoryModel MemoryModel = m_InsolationAnalysisModel.UIMemoryModelMgr.GetMemoryModelForView(e.PreviousActiveView);
                if (MemoryModel != null)
                {
                    MemoryModel.IsInSelectFacesMode = false;
                }
            }

            if (dlg.Visible) 
            {
                // As in DoExecute, the document identifier must exist before SwitchToView.
                Persistence.InitializeDocumentIdentifier(NewView.Document);
                // SwitchToView reports whether the new view can be used; the dialog is refreshed
                // and enabled when it can and greyed out when it cannot.
                if (dlg.SwitchToView(NewView))
                {
                    dlg.UpdateInsolationDialog(false);
                    dlg.EnableInsolationDialog(true);
                }
                else
                {
                    dlg.EnableInsolationDialog(false);
                }
            }
        }

        /// <summary>
        /// Reacts to each model change. With the dialog open, changes are sorted into sun, site,
        /// display style, view and geometry cases and handled live. With it closed, only documents
        /// already analyzed are checked, and the first visible shadow-casting change marks the
        /// document stale.
        /// </summary>
        private void ControlledApplication_DocumentChanged(object sender, DocumentChangedEventArgs e)
        {
            Document doc = e.GetDocument();

            if (doc == null)
                return;

            //Return early for family documents - there is nothing in family documents that we care about here.
            if (doc.IsFamilyDocument)
            {
                return;
            }

            Form_Insolation dlg = Singleton<Form_Insolation>.GetInstance();
            if (dlg == null)
                return;

            View activeView = doc.ActiveView;
            if (activeView == null)
                return;

            InsolationAnalysisModel m_InsolationAnalysisModel = Singleton<InsolationAnalysisModel>.GetInstance();
            if (m_InsolationAnalysisModel == null)
                return;

            // Deletions are handled before the dialog check, so cached data for deleted views is
            // dropped even while the tool is hidden.
            if (e.GetDeletedElementIds().Count > 0)
            {
                // Clearing the view's cache drops the analysis package, so its analysis is stopped first.
                m_InsolationAnalysisModel.StopAnalysisIfViewDeleted(e.GetDeletedElementIds());
                // Returns the ids of views whose memory models no longer match an existing view;
                // each one has its cache cleared.
                IList<String> deletedViews = m_InsolationAnalysisModel.UIMemoryModelMgr.CheckForDeletedView();
                foreach (string viewId in deletedViews)
                {
                    m_InsolationAnalysisModel.ClearViewRelatedCache(viewId);
                }
            }

            if (dlg.Visible)
            {
                IList<String> transNames = e.GetTransactionNames();

                // Check if sunlight surface mask needs updating
                if (transNames != null && transNames.Count == 1 && transNames[0] == "Start Editing Option")
                {
                    m_InsolationAnalysisModel.SetShadingMaskChangedSinceAnalysis(Persistence.ReadDocumentIdentifier(doc), true);

                    UIMemoryModel MemoryModel = m_InsolationAnalysisModel.UIMemoryModelMgr.GetMemoryModelForView(doc.ActiveView);
                    if (MemoryModel != null)
                    {
                        MemoryModel.SelectionChanged = true;
                    }
                    m_InsolationAnalysisModel.ExternalEventMgr.Raise(ExternalEventTaskType.ResetSpatialFieldManager, doc.ActiveView);
                }

                // Check mass-related updating
                List<ElementId> allChangedElementIds = new List<ElementId>();
                foreach (ElementId addedId in e.GetAddedElementIds())
                {
                    allChangedElementIds.Add(addedId);
                }
                foreach (ElementId modifiedId in e.GetModifiedElementIds())
                {
                    allChangedElementIds.Add(modifiedId);
                }
                foreach (ElementId deletedId in e.GetDeletedElementIds())
                {
                    allChangedElementIds.Add(deletedId);
                }

                // Each flag records that one kind of change was already handled in this event, so
                // a sun or site change triggers its update once however many such elements
                // changed.
                bool shouldUpdateSunSettings = false;
                bool shouldUpdateWeatherSettings = false;
                bool shouldUpdateActiveView = false;
                bool shouldUpdateDisplayStyle = false;
                bool wasSavingSettingsToView = false;
                bool shouldSetShadingMaskChanged = false;

                foreach (ElementId changedId in allChangedElementIds)
                {
                    Element changedElem = doc.GetElement(changedId);
                    if (changedElem != null)
                    {
                        // if sun settings is changed
                        if (!shouldUpdateSunSettings && changedElem is SunAndShadowSettings 
                            && changedElem.OwnerViewId == activeView.Id)
                        {
                            m_InsolationAnalysisModel.OnSunSettingsChanged(activeView, changedElem.Id);
                            shouldUpdateSunSettings = true;
                        }
                        else if (!shouldUpdateWeatherSettings && changedElem is SiteLocation)
                        {
                            // Any site location change reloads the weather file, since location
                            // drives the weather data used.
                            m_InsolationAnalysisModel.UpdateWeatherFile(doc);
                            shouldUpdateWeatherSettings = true;
                        }
                        else if (changedElem is View3D)
                        {
                            // if display style is changed
                            View3D view = changedElem as View3D;
                            ElementId displayStyleId = view.AnalysisDisplayStyleId;
                            // A changed View3D counts as a display style change only if it has a
                            // valid analysis style and that style differs from the one last stored
                            // in the active view's memory model.
                            if (displayStyleId != null && displayStyleId != ElementId.InvalidElementId)
                            {
                                UIMemoryModel umm = m_InsolationAnalysisModel.UIMemoryModelMgr.GetMemoryModelForView(doc.ActiveView);
                                if (umm != null)
                                {
                                    if (displayStyleId != umm.LastDisplayStyleId)
                                    {
                                        umm.LastDisplayStyleId = displayStyleId;
                                        m_InsolationAnalysisModel.OnDisplayStyleChanged(activeView, changedElem.Id);
                                        shouldUpdateDisplayStyle = true;
                                    }

                                    // IsSavingSettingsToView marks a change made by the tool
                                    // itself; the flag is used up here so that change is not
                                    // treated as a user edit.
                                    if (umm.IsSavingSettingsToView)
                                    {
                                        umm.IsSavingSettingsToView = false;
                                        wasSavingSettingsToView = true;
                                    }
                                }
                            }

                            // Any other change to a 3D view, such as its visibility or section
                            // box, may change which geometry casts shadows, so the mask is marked
                            // stale.
                            if (!shouldUpdateDisplayStyle && !wasSavingSettingsToView)
                            {
                                m_InsolationAnalysisModel.SetShadingMaskChangedSinceAnalysis(Persistence.ReadDocumentIdentifier(activeView.Document), true);
                            }
                        }
                        else if (!shouldSetShadingMaskChanged)
                        {
                            // Other elements are only checked here on undo or redo; ordinary edits
                            // are left to the second pass below.
                            if (e.Operation == UndoOperation.TransactionUndone || e.Operation == UndoOperation.TransactionRedone)
                            {
                                Autodesk.Revit.DB.GeometryElement ge = changedElem.get_Geometry(new Options());
                                // Only elements with visible geometry that ShadingMaskMgr accepts
                                // as shadow casters for the active view make the results stale.
                                if (null != ge 
                                    && ge.Visibility != Visibility.Invisible
                                    && m_InsolationAnalysisModel.ShadingMaskMgr.IsValidShadowElement(changedElem, activeView))
                                {
                                    m_InsolationAnalysisModel.SetShadingMaskChangedSinceAnalysis(Persistence.ReadDocumentIdentifier(doc), true);

                                    // If we get here, we are sure there are geometry changes
                                    // Update analysisface list with the change of mass
                                    #region Update analysis face for mass
                                    if (changedElem.Category.BuiltInCategory == BuiltInCategory.OST_Mass)
                                    {
                                        IList<ElementId> massElementUpdated = new List<ElementId>();
                                        IList<ElementId> massElementDeleted;
                                        foreach (ElementId updatedElementId in e.GetModifiedElementIds())
                                        {
                                            massElementUpdated.Add(updatedElementId);
                                        }
                                        massElementDeleted = new List<ElementId>();
                                        foreach (ElementId deletedElementId in e.GetDeletedElementIds())
                                        {
                                            massElementDeleted.Add(deletedElementId);
                                        }

                                        m_InsolationAnalysisModel.ExternalEventMgr.Raise(ExternalEventTaskType.ResetSpatialFieldManager, doc.ActiveView); 
                                        m_InsolationAnalysisModel.AnalyzeFacesMgr.UpdateAnalyzeFaces(massElementDeleted, massElementUpdated);
                                    }
                                    #endregion

                                    shouldSetShadingMaskChanged = true;
                                    // The first qualifying element ends the scan, because the
                                    // document is already marked and the faces already updated.
                                    break;
                                }
                            }
                        }
                    }
                }

                // The mass updater's flag is read and reset here, so each mass update stops the
                // second pass once.
                bool shouldBreak = MassUpdater.MassUpdated;
                if (shouldBreak) 
                {
                    MassUpdater.ClearMassUpdated();
                }

                // Second pass, run only when nothing above already handled the event: a change to
                // the active view itself calls OnActiveViewChanged, and the first visible non-mass
                // shadow caster marks the mask stale.
                if (!shouldBreak && !shouldUpdateSunSettings && !shouldUpdateDisplayStyle && !shouldSetShadingMaskChanged && !wasSavingSettingsToView)
                {
                    foreach (ElementId changedId in allChangedElementIds)
                    {
                        Element changedElem = doc.GetElement(changedId);
                        if (changedElem != null)
                        {
                            View viewElement = changedElem as View;
                            if (viewElement != null)
                            {
                                if (viewElement.UniqueId == activeView.UniqueId)
                                {
                                    m_InsolationAnalysisModel.OnActiveViewChanged(activeView);
                                }
                            }
                            else
                            {
                                // Mass elements are skipped here, since mass changes reach the
                                // model through MassUpdater instead.
                                if (changedElem.Category == null 
                                    || changedElem.Category.BuiltInCategory != BuiltInCategory.OST_Mass) // Mass must have been updated, just return
                                {
                                    Autodesk.Revit.DB.GeometryElement ge = changedElem.get_Geometry(new Options());
                                    if (null != ge 
                                        && ge.Visibility != Visibility.Invisible
                                        && m_InsolationAnalysisModel.ShadingMaskMgr.IsValidShadowElement(changedElem, activeView))
                                    {
                                        m_InsolationAnalysisModel.SetShadingMaskChangedSinceAnalysis(Persistence.ReadDocumentIdentifier(doc), true);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                // check if view is deleted
                if (e.GetDeletedElementIds().Count > 0)
                {
                    m_InsolationAnalysisModel.SetShadingMaskChangedSinceAnalysis(Persistence.ReadDocumentIdentifier(e.GetDocument()), true);
                    m_InsolationAnalysisModel.StopAnalysisIfViewDeleted(e.GetDeletedElementIds());
                }

                // Results are only refreshed when the active view has a completed analysis; a
                // stale mask on an unanalyzed or running view is left for later.
                if (m_InsolationAnalysisModel.GetShadingMaskChangedSinceAnalysis(Persistence.ReadDocumentIdentifier(e.GetDocument())))
                {
                    if (EnumAnalysisStatus.Completed == m_InsolationAnalysisModel.AnalysisMgr.GetCalculationStatus(activeView.UniqueId))
                    {
                        m_InsolationAnalysisModel.UpdateAnalysisResultsIfRequired(doc.ActiveView, false);
                    }
                }
            }
            else
            {
                string docId = Persistence.ReadDocumentIdentifier(doc);
                // Documents without an identifier, or never analyzed, have no results to
                // invalidate.
                if (docId == null || !(m_InsolationAnalysisModel.IsDocumentAnalyzed(docId)))
                {
                    return;
                }

                // Once the mask is marked stale nothing more is needed until the next analysis
                // clears it.
                if (m_InsolationAnalysisModel.GetShadingMaskChangedSinceAnalysis(docId))
                {
                    return;
                }
                else
                {
                    bool shouldSetShadingMaskChanged = false;

                    // Check if sunlight surface mask needs updating
                    IList<String> transNames = e.GetTransactionNames();
                    if (transNames.Count == 1 && transNames[0] == "Start Editing Option")
                    {
                        shouldSetShadingMaskChanged = true;
                    }
                    else if (e.GetDeletedElementIds().Count > 0)
                    {
                        shouldSetShadingMaskChanged = true;
                    }
                    else
                    {
                        List<ElementId> allChangedElementIds = new List<ElementId>();
                        foreach (ElementId addedId in e.GetAddedElementIds())
                        {
                            allChangedElementIds.Add(addedId);
                        }
                        foreach (ElementId modifiedId in e.GetModifiedElementIds())
                        {
                            allChangedElementIds.Add(modifiedId);
                        }

                        // Unlike the dialog branch, this scan does not check for undo or redo: any
                        // visible shadow-casting addition or change counts.
                        foreach (ElementId changedId in allChangedElementIds)
                        {
                            Element changedElem = doc.GetElement(changedId);
                            if (changedElem != null)
                            {
                                Autodesk.Revit.DB.GeometryElement ge = changedElem.get_Geometry(new Options());
                                if (null != ge 
                                    && ge.Visibility != Visibility.Invisible
                                    && m_InsolationAnalysisModel.ShadingMaskMgr.IsValidShadowElement(changedElem, doc.ActiveView))
                                {
                                    shouldSetShadingMaskChanged = true;
                                    break;
                                }
                            }
                        }

                        if (shouldSetShadingMaskChanged)
                        {
                            // Marks the document stale, queues a reset of the spatial field
                            // manager and flags the active view's selection, then stops handling
                            // this event.
                            m_InsolationAnalysisModel.SetShadingMaskChangedSinceAnalysis(docId, true);

                            // Clear the spatialfieldmanager, because the geometry context is different since last analysis
                            m_InsolationAnalysisModel.ExternalEventMgr.Raise(ExternalEventTaskType.ResetSpatialFieldManager, doc.ActiveView);

                            UIMemoryModel MemoryModel = m_InsolationAnalysisModel.UIMemoryModelMgr.GetMemoryModelForView(doc.ActiveView);
                            if (MemoryModel != null)
                            {
                                MemoryModel.SelectionChanged = true;
                            }    

                            return;
                        }
                    }

                    // Displayed results are cleared only when a spatial field manager exists for
                    // the active view and the model's visualization is initialized for it.
                    Autodesk.Revit.DB.Analysis.SpatialFieldManager sfm = Autodesk.Revit.DB.Analysis.SpatialFieldManager.GetSpatialFieldManager(doc.ActiveView);
                    if (sfm != null && m_InsolationAnalysisModel.AnalysisPackage.Model.VisualizationMgr.IsInitialized(doc.ActiveView))
                    {
                        // check if sun setting is updated
                        foreach (var elementId in e.GetModifiedElementIds())
                        {
                            var element = doc.GetElement(elementId);
                            // A change to the active view's own sun settings alters the kWh
                            // results, so the shown field is cleared instead of left stale.
                            if (element != null && element is SunAndShadowSettings && element.OwnerViewId == doc.ActiveView.Id)
                            {
                                // Need to clear spatial field result when sun settings modified (new sun setting causes new kwh result)
                                ExternalEventHelpers.ClearSpatialFieldManager(doc.ActiveView);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes every analysis result element owned by the printed view, inside its own
        /// transaction named "Printed".
        /// </summary>
        private void ControlledApplication_AppViewPrinted(object sender, ViewPrintedEventArgs e)
        {
            View view = e.View;
            if (view == null)
                return;

            // Remove all analysis result elements of the view when it is printed
            using (Transaction t = new Transaction(view.Document))
            {
                t.SetName("Printed");
                t.Start();
                
                // The collector is limited to elements owned by this view, so results shown in
                // other views are kept.
                FilteredElementCollector viewSpecificCollector = new FilteredElementCollector(view.Document, view.Id);
                var filter = new ElementCategoryFilter(BuiltInCategory.OST_AnalysisResults);
                ICollection<Element> instances = viewSpecificCollector.WherePasses(filter).WhereElementIsNotElementType().ToElements();

                foreach (Element ele in instances)
                {
                    view.Document.Delete(ele.Id);
                }

                t.Commit();
            }
        }

        #endregion

        /// <summary>
        /// Turns the view support check into a yes or no and, when showWarning is true, shows one
        /// dialog with the reason; Not3D and Template share the 2D view message.
        /// </summary>
        private static bool CheckValidStateForAnalysis(View activeView, bool showWarning = true)
        {
            var valid = false;
            var errorText = "";
            switch (ViewUtility.DoesViewSupportPlugin(activeView))
            {
                case EnumViewSupported.Valid:
                    valid = true;
                    break;

                case EnumViewSupported.FamilyDocument:
                    valid = false;
                    errorText = Properties.Resources.ViewNotValidFamilyEditor;
                    break;

                case EnumViewSupported.Not3D:
                case EnumViewSupported.Template:
                    valid = false;
                    errorText = Properties.Resources.ViewNotValid2DView;
                    break;

                case EnumViewSupported.Perspective:
                    valid = false;
                    errorText = Properties.Resources.ViewNotValidPerspectiveView;
                    break;

                default:
                    // Unknown states count as valid and show no warning.
                    valid = true;   // No need to warn if it's in an unknown state since other validity checks should cover this
                    break;
            }

            // The dialog appears only for an invalid view with warnings on; callers that pass
            // false, such as AnalyzeView, get the result silently.
            if (!valid & showWarning)
            {
                var taskDialog = new TaskDialog(Properties.Resources.InvalidState)
                {
                    TitleAutoPrefix = false,
                    AllowCancellation = false,
                    MainInstruction = errorText,
                };
                taskDialog.Show();
            }
            return valid;
        }

        // Handle the parent window for the form
        private class WindowWrapper : System.Windows.Forms.IWin32Window
        {
            private IntPtr m_hwnd;
            public WindowWrapper(IntPtr handle)
            {
                m_hwnd = handle;
            }

            public IntPtr Handle
            {
                get { return m_hwnd; }
            }
        }
    }

    /// <summary>
    /// Holds the face references, element ids and average insolation values as separate lists, plus
    /// the spacing limits used to build the calculation point table.
    /// </summary>
    public class AnalyzeFacesPackage
    {
        #region Fields
        public IList<Reference> AnalyzeFace_List = new List<Reference>();
        public IList<ElementId> AnalyzeFace_ElementId_List = new List<ElementId>();
        public IList<double> AnalyzeFace_AverageInsolation = new List<double>();

        /// <summary>
        /// Starting values: the maximum starts at double.MinValue, which is below the minimum, so
        /// until it is raised every complexity level gets the minimum spacing of 1.5.
        /// </summary>
        public double MinCalculationPtDist = 1.5;
        public double MaxCalculationPtDist = double.MinValue;

        #endregion
        
        /// <summary>
        /// Builds one spacing per complexity level from MinComplexity to MaxComplexity. The factor
        /// (1/sqrt(i) - 0.1) * 10/9 is 1 at i = 1 and 0 at i = 100, so spacing goes from the
        /// maximum down toward the minimum as complexity rises.
        /// </summary>
        public Dictionary<int, double> GetCalculationPtDistTable()
        {
            int numElements = CalculationSetting.MaxComplexity - CalculationSetting.MinComplexity + 1;

            Dictionary<int, double> calculationPtDistTable = new Dictionary<int, double>(numElements);

            for (int i = CalculationSetting.MinComplexity; i <= CalculationSetting.MaxComplexity; i++)
            {
                // Overly complex facades use a set calculation point modulus
                if (MaxCalculationPtDist <= MinCalculationPtDist)
                {
                    calculationPtDistTable[i] = MinCalculationPtDist;
                    continue;
                }

                double val = (1.0 / Math.Sqrt(i) - 0.1) * 10.0 / 9.0;
                double distDiff = MaxCalculationPtDist - MinCalculationPtDist;
                // Example: with Min 1.5 and Max 5.5 at i = 4, val = (0.5 - 0.1) * 10/9 ≈ 0.444, so
                // dist = 4 * 0.444 + 1.5 ≈ 3.28.
                double dist = distDiff * val + MinCalculationPtDist;

                calculationPtDistTable[i] = dist;
            }

            return calculationPtDistTable;
        }
    }
}
