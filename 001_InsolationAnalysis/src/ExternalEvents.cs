/*
 * Dispatches the insolation add-in's work onto Revit's API context by task type: ExternalEventMgr
 * creates one handler and one journalable ExternalEvent per task in its constructor, and Raise
 * stores the caller's arguments under that task type before triggering it. Each handler class
 * later pulls its own arguments back out through GetParameters, checks their count and types, and
 * returns silently when they don't match. Handlers share the InsolationAnalysisModel and
 * Form_Insolation singletons, and most of them that change the document wrap the change in a
 * Transaction. In UI mode a raised task runs later when Revit calls the handler; otherwise Raise
 * runs it synchronously.
 */
using System;
using System.Collections.Generic;

using Autodesk.Ecotect.EcotectAPI;
using Autodesk.Ecotect.EcotectAPI.ATF;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.UI.Selection;

namespace InsolationAnalysis
{
  /// <summary>
  /// Class for Revit External Event management.
  /// </summary>
  public class ExternalEventMgr
  {
    #region Class Member Variables

    /// <summary>
    /// One ExternalEvent per task type, created together with the matching handler below; Raise
    /// looks the event up here in UI mode.
    /// </summary>
    private Dictionary<ExternalEventTaskType, ExternalEvent> m_events;
    /// <summary>
    /// The handler objects themselves, kept so Raise can call Execute directly when Revit is not in
    /// UI mode.
    /// </summary>
    private Dictionary<ExternalEventTaskType, DualModeEventHandler> m_eventHandlers;
    /// <summary>
    /// Latest arguments per task type. Entries are created lazily by Raise and are overwritten on
    /// each raise, so two raises of the same type before the handler runs leave only the second
    /// call's arguments.
    /// </summary>
    private Dictionary<ExternalEventTaskType, ExternalEventParameters> m_params;

    #endregion

    /// <summary>
    /// Registers every task type up front, so Raise and GetParameters can index m_events and
    /// m_eventHandlers for any of these types without a missing-key check.
    /// </summary>
    public ExternalEventMgr()
    {
      m_events = new Dictionary<ExternalEventTaskType, ExternalEvent>();
      m_eventHandlers = new Dictionary<ExternalEventTaskType, DualModeEventHandler>();
      m_params = new Dictionary<ExternalEventTaskType, ExternalEventParameters>();

      CreateEventHandler(ExternalEventTaskType.Analyze, new ExternalEventAnalyze());
      CreateEventHandler(ExternalEventTaskType.ChangeData, new ExternalEventChangeData());
      CreateEventHandler(ExternalEventTaskType.ChangeUnit, new ExternalEventChangeUnit());
      CreateEventHandler(ExternalEventTaskType.InitializeDisplay, new ExternalEventInitializeDisplay());      
      CreateEventHandler(ExternalEventTaskType.MassDynamicUpdate, new ExternalEventMassDynamicUpdate());
      CreateEventHandler(ExternalEventTaskType.PersistCalculationSettingToView, new ExternalEventPersistCalculationSettingToView());
      CreateEventHandler(ExternalEventTaskType.SaveCalculationSettingToLastSupportedView, new ExternalEventSaveCalculationSettingToLastSupportedView());
      CreateEventHandler(ExternalEventTaskType.ResetSpatialFieldManager, new ExternalEventResetSpatialFieldManager());
      CreateEventHandler(ExternalEventTaskType.CheckToSaveImageToProject, new ExternalEventCheckToSaveImageToProject());
      CreateEventHandler(ExternalEventTaskType.SaveImageToProject, new ExternalEventSaveImageToProject());
      CreateEventHandler(ExternalEventTaskType.SelectAllMassFaces, new ExternalEventSelectAllMassFaces());
      CreateEventHandler(ExternalEventTaskType.SelectSurfacesToAnalyze, new ExternalEventSelectSurfacesToAnalyze());
      CreateEventHandler(ExternalEventTaskType.SetDefaultDisplayStyle, new ExternalEventSetDefaultDisplayStyle());
      CreateEventHandler(ExternalEventTaskType.SelectDisplayStyle, new ExternalEventSelectDisplayStyle());
      CreateEventHandler(ExternalEventTaskType.CheckAndInvokeAnalysis, new ExternalEventCheckAndInvokeAnalysis());
      CreateEventHandler(ExternalEventTaskType.SetElementAsParam, new ExternalEventSetElementAsParam());
      CreateEventHandler(ExternalEventTaskType.SetFaceMap, new ExternalEventSetFaceMap());
      CreateEventHandler(ExternalEventTaskType.ShowSunSettingDialog, new ExternalEventShowSunSettingDialog());
      CreateEventHandler(ExternalEventTaskType.ChangeSolarCalculationMethod, new ExternalEventChangeSolarCalculationMethod());
      CreateEventHandler(ExternalEventTaskType.ExportResultsToCSV, new ExternalEventExportResultsToCSV());
      CreateEventHandler(ExternalEventTaskType.UpdateDisplay, new ExternalEventUpdateDisplay());
      CreateEventHandler(ExternalEventTaskType.UpdateInsolationDialog, new ExternalEventUpdateInsolationDialog());
      CreateEventHandler(ExternalEventTaskType.UpdateAnalysisResultsIfRequired, new ExternalEventUpdateAnalysisResultsIfRequired());
      CreateEventHandler(ExternalEventTaskType.LegendShowHide, new ExternalEventLegendShowHide());
      CreateEventHandler(ExternalEventTaskType.HideDialog, new ExternalEventHideDialog());
      CreateEventHandler(ExternalEventTaskType.SelectSurfaces, new ExternalEventSelectSurfaces());
      CreateEventHandler(ExternalEventTaskType.SelectRoofSurfaces, new ExternalEventSelectRoofSurfaces());
      CreateEventHandler(ExternalEventTaskType.CheckAndChangeSunSettings, new ExternalEventCheckAndChangeSunSettings());
      CreateEventHandler(ExternalEventTaskType.UserSettingChanged, new ExternalEventUserSettingChanged());
      CreateEventHandler(ExternalEventTaskType.InvokeStudySettings, new ExternalEventInvokeStudySettings());
    }

    /// <summary>
    /// Create an ExternalEvent registered to an IExternalEventHandler and save in a dictionary.
    /// </summary>
    /// <param name="evtType"></param>
    /// <param name="evtHandler"></param>
    public void CreateEventHandler(ExternalEventTaskType evtType, DualModeEventHandler evtHandler)
    {
      // Indexer assignment replaces any earlier registration for the same type rather than
      // throwing on a duplicate.
      m_eventHandlers[evtType] = evtHandler;
      // CreateJournalable makes the event recordable in the Revit journal, so replays can
      // reproduce the raised tasks.
      m_events[evtType] = ExternalEvent.CreateJournalable(evtHandler);
    }

    /// Get the required parameters of a specific event.
    /// <param name="type">Event type.</param>
    /// <returns>An array of the parameters</returns>
    public object[] GetParameters(ExternalEventTaskType type)
    {
      // Returns null both when the type was never raised and when its entry is null; every handler
      // treats null as "do nothing".
      if (!m_params.ContainsKey(type) || m_params[type] == null)
      {
        return null;
      }
      return m_params[type].GetParameters();
    }

    /// <summary>
    /// Invokes the execution of a specific event.
    /// </summary>
    /// <param name="type">Event type.</param>     
    /// <param name="parameters">Array of required parameters.</param>
    public void Raise(ExternalEventTaskType type, params object[] parameters)
    {
      // A missing entry is created here, so GetParameters only sees a non-null result after at
      // least one Raise of that type.
      if (!m_params.ContainsKey(type) || m_params[type] == null)
      {
        m_params[type] = new ExternalEventParameters();
      }

      // The parameters must be stored before raising, because the handler reads them back through
      // GetParameters rather than receiving them as arguments.
      m_params[type].SetParameters(parameters);
      if (ExtComCall.IsUIMode()) // Revit works in UI model.
      {
        // In UI mode this only queues the request; Execute runs when Revit next grants API access,
        // so the caller continues before the work is done.
        m_events[type].Raise();
      }
      else // Revit works in API model.
      {
        // Without the UI the handler runs at once on the stored application, and exceptions from
        // it reach the caller of Raise.
        m_eventHandlers[type].Execute(ExtComCall.Application);
      }
    }

    public void RemoveAllEvents()
    {
    }
  }

  /// <summary>
  /// Plain holder for one task's argument array; the array reference passed in is stored as is, not
  /// copied.
  /// </summary>
  public class ExternalEventParameters
  {
    #region Class Member Variables

    protected object[] m_params;

    #endregion

    public ExternalEventParameters()
    {
      m_params = null;
    }

    public void SetParameters(object[] parameters)
    {
      m_params = parameters;
    }

    public object[] GetParameters()
    {
      return m_params;
    }
  }

  /// <summary>
  /// Lets the user pick the surfaces to analyse in the active view. Expects two parameters: a
  /// UIApplication and a bool that is passed on to decide whether analysis follows the selection
  /// automatically.
  /// </summary>
  public class ExternalEventSelectSurfacesToAnalyze : DualModeEventHandler
  {
    public override string GetName()
    {
      return "SolarRadiation_SelectSurfacesToAnalyze";
    }

    public override void Execute(Autodesk.Revit.ApplicationServices.Application app)
    {
      InsolationAnalysisModel Model = Singleton<InsolationAnalysisModel>.GetInstance();

      // Retrieve the parameter.
      object[] objArr = Model.ExternalEventMgr.GetParameters(ExternalEventTaskType.SelectSurfacesToAnalyze);
      // Exactly two arguments are required; any other count leaves the selection untouched.
      if (objArr == null || objArr.Length != 2)
      {
        return;
      }

      UIApplication uiApp = objArr[0] as UIApplication;
      if (uiApp == null)
      {
        return;
      }

      UIDocument uiDoc = uiApp.ActiveUIDocument;
      if (uiDoc == null)
      {
        return;
      }

      // The second argument must be a boxed bool, or the unboxing cast throws.
      bool bAutoAnalysis = (bool)objArr[1];
      

      Document doc = uiDoc.Document;
      View curView = doc.ActiveView;
      Form_Insolation form = Singleton<Form_Insolation>.GetInstance();
      // Selections are stored per view, so a view with no memory model cannot be edited.
      UIMemoryModel uiMemoryModel = Model.UIMemoryModelMgr.GetMemoryModelForView(curView);
      if (uiMemoryModel == null)
      {
        return;
      }

      // Clear existing analysis result.
      object[] viewObjArr = { curView };
      // Results in this view are cleared before picking, since they may no longer match the new
      // selection.
      ExternalEventHelpers.ResetAnalysisResults(viewObjArr);


      // Read before picking so the current valid faces can be offered as the pre-selection.
      IList<Reference> selectionList = uiMemoryModel.GetValidSelectedFaces();

      AnalysisPackage analysisPackage = Model.AnalysisPackage;
      // A running analysis is stopped only if it belongs to this view; analyses of other views
      // keep running.
      if (analysisPackage != null && !analysisPackage.IsStopped() && analysisPackage.View.UniqueId == curView.UniqueId)
      {
        Model.StopAnalysis(false);
      }

      // Stays empty when detail surfaces are included, which also skips both override transactions
      // below.
      List<ElementId> hiddenElementsIds = new List<ElementId>();

      // Provide visual feedback, if selecting mass surfaces exclusively, about what surfaces remain selectable.
      if (!Properties.User.Default.IncludeDetailSurfaces)
      {
        // Walks the non-type elements visible in the current view and collects those whose
        // geometry is invisible and whose category is not mass.
        FilteredElementCollector fec = new FilteredElementCollector(uiDoc.Document, curView.Id);
        foreach (Element e in fec.WhereElementIsNotElementType())
        {
          GeometryObject go = e.get_Geometry(new Options());
          if (null != go)
            if (go.Visibility == Visibility.Invisible)
                if (e.Category.BuiltInCategory != BuiltInCategory.OST_Mass)
                    hiddenElementsIds.Add(e.Id);
        }
      }

      // The override is a document change, so it needs its own transaction that commits before the
      // pick starts.
      if (hiddenElementsIds.Count > 0)
      {
        using (Transaction trans = new Transaction(uiDoc.Document))
        {
          trans.Start(Properties.Resources.TransactionGeneric);

          // A fixed grey line colour marks these elements during the pick; the finally block
          // removes it again.
          Color color = new Color(100, 100, 100);
          foreach (ElementId id in hiddenElementsIds)
          {
            // The existing overrides are read first so only the projection line colour is changed
            // and other overrides on the element are kept.
            OverrideGraphicSettings ogs = curView.GetElementOverrides(id);

            ogs.SetProjectionLineColor(color);

            curView.SetElementOverrides(id, ogs);
          }
      
          trans.Commit();
        }
      }
      
      string prompt = Properties.Resources.StatusPrompt;

      IList<Reference> refs;

      try
      {
        // SelectionMode is raised and the dialog refreshed before the modal pick; the finally
        // block lowers it again whatever the outcome.
        form.SelectionMode = true;
        form.UpdateUIMemoryModel();
        form.UpdateInsolationDialog(true);
        form.InvokeSurfaceSelectionDialog();

        // Starts empty so a cancelled pick leaves Count at zero and nothing is saved.
        refs = new List<Reference>();

        try
        {
          if (!Properties.User.Default.IncludeDetailSurfaces)
          {
            // Mass-only mode filters the pick with MassFilter; the last argument pre-selects the
            // faces already stored for this view.
            refs = uiDoc.Selection.PickObjects(ObjectType.Element,
                                                    new MassFilter(),
                                                    prompt, selectionList);
          }
          else
          {
            refs = uiDoc.Selection.PickObjects(ObjectType.Element,
                                                    new CategoryFilter(),
                                                    prompt, selectionList);
          }
        }
        catch (Exception ex)
        {
          // The type is compared exactly, so a cancel leaves refs empty, while any other exception
          // repeats the pick without the pre-selection list.
          if (ex.GetType() != typeof(Autodesk.Revit.Exceptions.OperationCanceledException))
          {
            // Another exception happen, but not the "Operation Canceled Exception", we just continue. 
            if (!Properties.User.Default.IncludeDetailSurfaces)
            {
              refs = uiDoc.Selection.PickObjects(ObjectType.Element,
                                                       new MassFilter(),
                                                       prompt);
            }
            else
            {
              // In this retry the detail-surface branch calls PickObjects without any filter.
              refs = uiDoc.Selection.PickObjects(ObjectType.Element,
                                                      prompt);
            }
          }
        }

        // Closed after picking ends; if the retry above throws, control jumps to the outer catch
        // and this line is not reached.
        FormSurfaceSelection formSurfaceSelection = Singleton<FormSurfaceSelection>.GetInstance();
        formSurfaceSelection.Close();


        // Only a non-empty pick replaces the stored selection; an empty result keeps the previous
        // faces.
        if (refs.Count > 0)
        {
          // Save the user selected surfaces.
          uiMemoryModel.SetSelectedFacesMap(refs);
          // Marks the selection as user-defined so it is no longer treated as an automatic choice.
          uiMemoryModel.CalcSetting.SurfaceSelection = ESurfaceSelection.User;
          form.SetSelectionUserDefined(); // Update the select surface control.
          Model.UpdateSelectedFaces(curView, refs);
          // Runs last, after the faces are stored in both the memory model and the model, so any
          // analysis uses the new selection.
          Model.UpdateAnalysisResultsIfRequired(curView, bAutoAnalysis);
        }
      }
      catch (Exception)
      {
        
      }
      finally
      {
        // Runs on success, cancel and error alike, restoring the dialog to its non-selecting
        // state.
        form.SelectionMode = false;
        form.UpdateUIMemoryModel();
        form.UpdateInsolationDialog(true);

        // Remove temporary visual feedback.
        if (!Properties.User.Default.IncludeDetailSurfaces && hiddenElementsIds.Count > 0)
        {
          // Undoes the grey lines in a second transaction, since the first was already committed
          // before the pick.
          using (Transaction trans = new Transaction(uiDoc.Document))
          {
            trans.Start(Properties.Resources.TransactionGeneric);

            foreach (ElementId id in hiddenElementsIds)
            {
              OverrideGraphicSettings ogs = curView.GetElementOverrides(id);

              // InvalidColorValue clears the line colour override rather than setting a new
              // colour.
              ogs.SetProjectionLineColor(Color.InvalidColorValue);

              curView.SetElementOverrides(id, ogs);
            }

            trans.Commit();
          }
        }
      }
    }
  }

  /// <summary>
  /// Takes no parameters; the form selects the mass surfaces itself.
  /// </summary>
  public class ExternalEventSelectAllMassFaces : DualModeEventHandler
  {
    #region Class Member Methods

    public override string GetName()
    {
      return "SolarRadiation_SelectAllMassFaces";
    }

    public override void Execute(Autodesk.Revit.ApplicationServices.Application app)
    {
      Form_Insolation form = Singleton<Form_Insolation>.GetInstance();
      form.SelectMassSurfaces();      
    }

    #endregion

  }

  /// <summary>
  /// Makes a face list the analysis set of one view. Expects two parameters: a view UniqueId string
  /// and the new list of face references.
  /// </summary>
  public class ExternalEventSetFaceMap : DualModeEventHandler
  {
    #region Class Member Methods

    public override string GetName()
    {
      return "SolarRadiation_SetFaceMap";
    }

    public override void Execute(Autodesk.Revit.ApplicationServices.Application app)
    {
      InsolationAnalysisModel Model = Singleton<InsolationAnalysisModel>.GetInstance();

      // Retrieve the parameter.
      object[] objArr = Model.ExternalEventMgr.GetParameters(ExternalEventTaskType.SetFaceMap);
      if (objArr == null || objArr.Length != 2)
      {
        return;
      }

      string viewId = objArr[0] as string;
      IList<Reference> facesList = objArr[1] as IList<Reference>;

      if (viewId == null || facesList == null)
      {
        return;
      }

      Document doc = ExtComCall.ActiveDocument;
      // The view's previous faces, compared below with the new list.
      IList<Reference> viewAnalyzeFaces = Model.AnalyzeFacesMgr.GetViewAnalyzeFaces(viewId);

      // Remove exiting calculation nodes if no longer used, nor masking shading changed since last analysis.
      Element element = null;
      foreach (Reference hostFace in viewAnalyzeFaces)
      {
        ElementId elementId = hostFace.ElementId;
        element = doc.GetElement(elementId);

        // A node is dropped when its face left the selection, or when its element's document
        // reports a shading mask change since the last analysis, so nodes are rebuilt rather than
        // reused.
        if ((element != null && Model.GetShadingMaskChangedSinceAnalysis(Persistence.ReadDocumentIdentifier(element.Document))) || !facesList.Contains(hostFace))
        {

          Model.CalculationPointMgr.RemoveFacesCalculationNode(hostFace);
        }
      }

      AnalyzeFacesPackage analyzeFacePackage = new AnalyzeFacesPackage();
      Element hostFace_Element = null;
      // Each reference's element must exist in the active document, since its Id is read without a
      // null check.
      foreach (Reference hostFace in facesList)
      {
        ElementId elementId = hostFace.ElementId;
        
        hostFace_Element = doc.GetElement(elementId);

        analyzeFacePackage.AnalyzeFace_List.Add(hostFace);
        analyzeFacePackage.AnalyzeFace_ElementId_List.Add(hostFace_Element.Id);
      }
      // Replaces any previous package for this view, so faces not in the new list are forgotten
      // here.
      Model.AnalyzeFacesMgr.ViewAnalyzeFacesPackageDict[viewId] = analyzeFacePackage;

      // Status is reset before nodes are added back, marking the view as not yet calculated.
      Model.AnalysisMgr.ResetCalculationStatus(viewId);


      // Nodes are added one face at a time, and the package keeps the largest point distance any
      // face reports; the value only ever rises within this loop.
      foreach (Reference hostFace in facesList)
      {
        Model.CalculationPointMgr.AddFacesCalculationNode(hostFace, doc);
        // Update Max Calculation Point in Analysis Package
        double distValue = Model.CalculationPointMgr.GetMaxCalculationPtDist(hostFace);

        // For example, faces reporting 0.5 and 1.2 leave the maximum at 1.2 unless it already
        // started higher.
        if (distValue > analyzeFacePackage.MaxCalculationPtDist)
          analyzeFacePackage.MaxCalculationPtDist = distValue;
      }

      // Again make sure calculation point distance is in valid range.
      if (analyzeFacePackage.MaxCalculationPtDist < analyzeFacePackage.MinCalculationPtDist)
        analyzeFacePackage.MaxCalculationPtDist = analyzeFacePackage.MinCalculationPtDist;

      // Need to make sure all surfaces for analysis (so far) are using the same calculation point distance, 
      // refer to issue #587.

      Dictionary<int, double> calcPtDistTable = analyzeFacePackage.GetCalculationPtDistTable();

      // The same table is handed to every face in the list, so all faces of the view share one
      // calculation point distance.
      foreach (Reference hostFace in facesList)
      {
        Model.CalculationPointMgr.SetCalculationPtDistTable(hostFace, calcPtDistTable);
      }

      // Tell the windows form the new calculation point distance.
      Form_Insolation form = Singleton<Form_Insolation>.GetInstance();    
      form.SetCalculationPtDistTable(calcPtDistTable);
    }

    #endregion

  }

  /// <summary>
  /// Writes a calculation setting into a view. Expects two parameters: a CalculationSetting and the
  /// View to store it on.
  /// </summary>
  public class ExternalEventPersistCalculationSettingToView : DualModeEventHandler
  {
    #region Class Member Methods

    public override string GetName()
    {
      return "SolarRadiation_PersistCalculationSettingToView";
    }

    public override void Execute(Autodesk.Revit.ApplicationServices.Application app)
    {
      InsolationAnalysisModel Model = Singleton<InsolationAnalysisModel>.GetInstance();

      // Retrieve the parameter.
      object[] objArr = Model.ExternalEventMgr.GetParameters(ExternalEventTaskType.PersistCalculationSettingToView);
      if (objArr == null || objArr.Length != 2)
      {
        return;
      }

      // Parameter - CalculationSetting
      CalculationSetting calcSetting = objArr[0] as CalculationSetting;
      // Parameter - View
      View view = objArr[1] as View;
      if (calcSetting == null || view == null)
      {
        return;
      }

      // Mark the memory model being in the process of saving setting to view, to prevent redundant form events. 
      UIMemoryModel memModel = Model.UIMemoryModelMgr.GetMemoryModelForView(view);
      if (memModel != null)
      {
        // This handler sets the flag but never clears it.
        memModel.IsSavingSettingsToView = true;
      }
            
      // Serialize the CalculationSetting object to XML string.
      // Write the data into view.
      Persistence.WriteCalculationSetting(view, CalculationSetting.PersistToXMLString(calcSetting));
    }

    #endregion

  }

  /// <summary>
  /// Takes a single bool and passes it to the model, which decides what saving the setting to the
  /// last supported view means.
  /// </summary>
  public class ExternalEventSaveCalculationSettingToLastSupportedView : DualModeEventHandler
  {
    #region Class Member Methods

    public override string GetName()
    {
      return "SolarRadiation_SaveCalculationSettingToLastSupportedView";
    }

    public override void Execute(Autodesk.Revit.ApplicationServices.Application app)
    {
      InsolationAnalysisModel Model = Singleton<InsolationAnalysisModel>.GetInstance();

      // Retrieve the parameter.
      object[] objArr = Model.ExternalEventMgr.GetParameters(ExternalEventTaskType.SaveCalculationSettingToLastSupportedView);
      // Exactly one argument is required, and it must be a boxed bool for the cast below.
      if (Model == null || objArr == null || objArr.Length != 1)
      {
        return;
      }

      // Parameter - IsSavingSetting (In terms of updating the model ...)
      bool bSaveSetting = (bool)objArr[0];
      Model.SaveCalculationSettingToLastInsolationSupportedView(bSaveSetting);
    }

    #endregion

  }

  /// <summary>
  /// Takes no parameters; the form performs the check.
  /// </summary>
  public class ExternalEventCheckToSaveImageToProject : DualModeEventHandler
  {
    #region Class Member Methods

    public override string GetName()
    {
      return "SolarRadiation_CheckToSaveImageToProject";
    }

    public override void Execute(Autodesk.Revit.ApplicationServices.Application app)
    {     
      Form_Insolation form_Insolation = Singleton<Form_Insolation>.GetInstance();
      if (form_Insolation == null)
      {
        return;
      }

      form_Insolation.CheckToSaveImageToProject();
    }

    #endregion
  }

  /// <summary>
  /// Stores an exported image in a project. Expects two parameters: the target Document and the
  /// ImageExportOptions describing the image.
  /// </summary>
  public class ExternalEventSaveImageToProject : DualModeEventHandler
  {
    #region Class Member Methods

    public override string GetName()
    {
      return "SolarRadiation_SaveToProject";
    }

    public override void Execute(Autodesk.Revit.ApplicationServices.Application app)
    {
      InsolationAnalysisModel Model = Singleton<InsolationAnalysisModel>.GetInstance();

      // Retrieve the parameter.
      object[] objArr = Model.ExternalEventMgr.GetParameters(ExternalEventTaskType.SaveImageToProject);
      if (objArr == null || objArr.Length != 2)
      {
        return;
      }

      Document document = objArr[0] as Document;
      ImageExportOptions imageExportOptions = objArr[1] as ImageExportOptions;
      if (document == null || imageExportOptions == null)
      {
        return;
      }
        
      // SaveToProjectAsImage adds to the project, so it runs inside a transaction; if it throws,
      // disposing the uncommitted transaction rolls the change back.
      using (Transaction transaction = new Transaction(document))
      {
        transaction.Start(Properties.Resources.TransactionGeneric);
        document.SaveToProjectAsImage(imageExportOptions);
        transaction.Commit();
      }

    }

    #endregion
  }

  /// <summary>
  /// Forwards its stored parameters unchanged to the reset helper; elsewhere in this file that
  /// helper receives an array holding one view.
  /// </summary>
  public class ExternalEventResetSpatialFieldManager : DualModeEventHandler
  {
    #region Class Member Methods

    public override string GetName()
    {
      return "SolarRadiation_ResetSpatialFieldManager";
    }

    public override void Execute(Autodesk.Revit.ApplicationServices.Application app)
    {
      // Clear existing analysis result.
      InsolationAnalysisModel Model = Singleton<InsolationAnalysisModel>.GetInstance();
      // Parameters are not checked here, so a null or empty array reaches the helper as is.
      object[] objArr = Model.ExternalEventMgr.GetParameters(ExternalEventTaskType.ResetSpatialFieldManager);

      ExternalEventHelpers.ResetAnalysisResults(objArr);
    }

    #endregion
  }

  /// <summary>
  /// Sets an ElementId-valued parameter and applies the matching analysis display style. Expects
  /// three parameters: View, Parameter and ElementId.
  /// </summary>
  public class ExternalEventSetElementAsParam : DualModeEventHandler
  {
    #region Class Member Methods

    public override string GetName()
    {
      return "SolarRadiation_SetElementAsParam";
    }

    public override void Execute(Autodesk.Revit.ApplicationServices.Application app)
    {
      // Parameter - View.
      InsolationAnalysisModel Model = Singleton<InsolationAnalysisModel>.GetInstance();

      // Retrieve the parameter.
      object[] objArr = Model.ExternalEventMgr.GetParameters(ExternalEventTaskType.SetElementAsParam);
      // Only the count is checked; the three values are cast with as and used without null checks,
      // so each must be of the expected type.
      if (objArr == null || objArr.Length != 3)
      {
        return;
      }

      View view = objArr[0] as View;
      Parameter parameter = objArr[1] as Parameter;
      ElementId elementId = objArr[2] as ElementId;

      // Both the parameter value and the display style change commit together, or neither does if
      // either call throws.
      using (Transaction transaction = new Transaction(view.Document))
      {
        transaction.Start(Properties.Resources.TransactionGeneric);

        parameter.Set(elementId);

        // We are setting the fill color for the analysis display style.
        Model.VisualizationMgr.ChangeDisplayStyle(view, elementId);

        transaction.Commit();
      }
    }

    #endregion
  }

  /// <summary>
  /// Expects one AnalysisPackage and hands it to the analysis manager.
  /// </summary>
  public class ExternalEventAnalyze : DualModeEventHandler
  {
    #region Class Member Methods

    public override string GetName()
    {
      return "SolarRadiation_Analyze";
    }

    public override void Execute(Autodesk.Revit.ApplicationServices.Application app)
    {
      InsolationAnalysisModel Model = Singleton<InsolationAnalysisModel>.GetInstance();

      // Retrieve the parameter.
      object[] objArr = Model.ExternalEventMgr.GetParameters(ExternalEventTaskType.Analyze);
      if (objArr == null || objArr.Length != 1)
      {
        return;
      }

      // Parameter - Package.
      AnalysisPackage package = objArr[0] as AnalysisPackage;
      if (package == null)
      {
        return;
      }

      Model.AnalysisMgr.DoAnalyze(package);
    }

    #endregion

  }

  /// <summary>
  /// Takes no parameters; the form checks and starts the analysis.
  /// </summary>
  public class ExternalEventCheckAndInvokeAnalysis : DualModeEventHandler
  {
    #region Class Member Methods

    public override string GetName()
    {
      return "SolarRadiation_CheckAndInvokeAnalysis";
    }

    public override void Execute(Autodesk.Revit.ApplicationServices.Application app)
    {
      Form_Insolation form_Insolation = Singleton<Form_Insolation>.GetInstance();
      if (form_Insolation == null)
      {
        return;
      }

      form_Insolation.CheckAndInvokeAnalysis();
    }

    #endregion
  }

  /// <summary>
  /// Changes the display unit of the active view. Expects one parameter: the unit's display string.
  /// </summary>
  public class ExternalEventChangeUnit : DualModeEventHandler
  {
    #region Class Member Methods

    public override string GetName()
    {
      return "SolarRadiation_ChangeUnit";
    }

    public override void Execute(Autodesk.Revit.ApplicationServices.Application app)
    {
      InsolationAnalysisModel Model = Singleton<InsolationAnalysisModel>.GetInstance();

      // Retrieve the parameter.
      object[] objArr = Model.ExternalEventMgr.GetParameters(ExternalEventTaskType.ChangeUnit);
      // The view comes from the active document, not from the parameters, so this applies to
      // whichever view is active when the handler runs.
      if (app == null)
      {
        return;
      }

      Document doc = ExtComCall.ActiveDocument;
      View view = doc.ActiveView;
      if (!ViewUtility.IsViewValid(view))
      {
        return;
      }

      if (objArr == null || objArr.Length != 1)
      {
        return;
      }

      string unit = objArr[0] as string;
      if (string.IsNullOrWhiteSpace(unit))
      {
        return;
      }
      // The string is looked up in the display-string table; it has to be one of that table's
      // keys.
      EnumResultUnits units = DisplayEnumUtility.UnitStringToEnumMap[unit];

      using (Transaction transaction = new Transaction(view.Document))
      {
        transaction.Start(Properties.Resources.TransactionChangeUnit);

        // The display is changed in a transaction first; the memory model and form are only
        // updated after it commits, so an exception here leaves them unchanged.
        Model.VisualizationMgr.ChangeVizUnit(view, units);

        transaction.Commit();
      }

      UIMemoryModel memModel = Model.UIMemoryModelMgr.GetMemoryModelForView(view);
      if (memModel != null)
      {
        memModel.CalcSetting.ResultUnits = units;
      }

      Form_Insolation form = Singleton<Form_Insolation>.GetInstance();
      if (form != null)
      {
        form.UpdateResultsMetricsSummary();
      }
    }

    #endregion
  }

  /// <summary>
  /// Changes which result value the active view displays. Expects two parameters: a data display
  /// string and a unit display string.
  /// </summary>
  public class ExternalEventChangeData : DualModeEventHandler
  {
    #region Class Member Methods

    public override string GetName()
    {
      return "SolarRadiation_ChangeData";
    }

    public override void Execute(Autodesk.Revit.ApplicationServices.Application app)
    {
      // Retrieve the parameter. 
      InsolationAnalysisModel Model = Singleton<InsolationAnalysisModel>.GetInstance();
      object[] objArr = Model.ExternalEventMgr.GetParameters(ExternalEventTaskType.ChangeData);
      if (app == null)
      {
        return;
      }

      Document doc = ExtComCall.ActiveDocument;
      View view = doc.ActiveView;
      if (!ViewUtility.IsViewValid(view))
      {
        return;
      }

      if (objArr == null || objArr.Length != 2)
      {
        return;
      }

      string data = objArr[0] as string;
      if (string.IsNullOrWhiteSpace(data))
      {
        return;
      }

      string unit = objArr[1] as string;
      if (string.IsNullOrWhiteSpace(unit))
      {
        return;
      }


      // General is the fallback when the view has no memory model, so the general data table is
      // used in that case.
      EAnalysisType analysisType = EAnalysisType.General;
      UIMemoryModel uiMemoryModel = Model.UIMemoryModelMgr.GetMemoryModelForView(view);
      if (uiMemoryModel != null)
      {
        analysisType = uiMemoryModel.CalcSetting.AnalysisType;
      }

      EnumResultAccumulator dataValue;
      // The data string is looked up in a different table per analysis type: General uses the
      // general table, any other type uses the PV table.
      if (analysisType == EAnalysisType.General)
      {
        dataValue = DisplayEnumUtility.DataStringToEnumMap[data];
      }
      else
      {
        dataValue = DisplayEnumUtility.PVDataStringToEnumMap[data];
      }

      EnumResultUnits unitValue = DisplayEnumUtility.UnitStringToEnumMap[unit];

      using (Transaction transaction = new Transaction(view.Document))
      {
        transaction.Start(Properties.Resources.TransactionChangeData);

        // The analysis type and unit are passed along with the data so the display can be rebuilt
        // consistently.
        Model.VisualizationMgr.ChangeVizData(view, dataValue, analysisType, unitValue);

        transaction.Commit();
      }

      if (uiMemoryModel != null)
      {
        // Only the accumulator is written back; the unit string is used for the display but not
        // stored in the setting here.
        uiMemoryModel.CalcSetting.ResultAccumulator = dataValue;
      }

      Form_Insolation form = Singleton<Form_Insolation>.GetInstance();
      if (form != null)
      {
        form.EnableUnitsSelection();
        form.AutoChangeAnalysisDisplayStyle();
        // The metrics summary is refreshed only for general analyses; other types still get unit
        // and style updates.
        if (analysisType == EAnalysisType.General)
        {
          form.UpdateResultsMetricsSummary();
        }
      }
    }

    #endregion
  }

  /// <summary>
  /// Prepares the analysis display for a view. Expects three parameters: View, face list and
  /// CalculationSetting.
  /// </summary>
  public class ExternalEventInitializeDisplay : DualModeEventHandler
  {
    #region Class Member Methods
    public override string GetName()
    {
      return "SolarRadiation_InitializeDisplay";
    }

    public override void Execute(Autodesk.Revit.ApplicationServices.Application app)
    {
      InsolationAnalysisModel Model = Singleton<InsolationAnalysisModel>.GetInstance();

      // Retrieve the parameter.
      object[] objArr = Model.ExternalEventMgr.GetParameters(ExternalEventTaskType.InitializeDisplay);
      if (objArr == null || objArr.Length != 3)
      {
        return;
      }

      // Parameter - View.
      View view = objArr[0] as View;
      if (!ViewUtility.IsViewValid(view))
      {
        return;
      }

      // Parameter - FacesList.
      IList<Reference> facesList = objArr[1] as IList<Reference>;
      if (facesList == null)
      {
        return;
      }


      // Parameter - CalculationSetting.
      CalculationSetting calcSetting = objArr[2] as CalculationSetting;
      if (calcSetting == null)
      {
        return;
      }

      using (Transaction transaction = new Transaction(view.Document))
      {
        transaction.Start(Properties.Resources.TransactionInitializeDisplay);
        // A false return rolls back everything Initialize did, so a failed setup leaves the
        // document unchanged.
        if (!Model.VisualizationMgr.Initialize(view, facesList, calcSetting))
        {
          transaction.RollBack();
          return;
        }
        else
        {
          transaction.Commit();
        }
      }

    }

    #endregion
  }

  /// <summary>
  /// Expects two parameters: the View whose results are exported and a non-blank file name.
  /// </summary>
  public class ExternalEventExportResultsToCSV : DualModeEventHandler
  {
    #region Class Member Methods
    public override string GetName()
    {
      return "SolarRadiation_ExportResultsToCSV";
    }

    /// <summary>
    /// Method implements the CSV export process.
    /// </summary>
    /// <param name="app"></param>
    public override void Execute(Autodesk.Revit.ApplicationServices.Application app)
    {
      InsolationAnalysisModel Model = Singleton<InsolationAnalysisModel>.GetInstance();

      // Retrieve the parameter.
      object[] objArr = Model.ExternalEventMgr.GetParameters(ExternalEventTaskType.ExportResultsToCSV);
      if (objArr == null || objArr.Length != 2)
      {
        return;
      }

      // Parameter - View.
      View view = objArr[0] as View;
      if (!ViewUtility.IsViewValid(view))
      {
        return;
      }
      // Parameter - File name.
      string fileName = objArr[1] as string;
      if (string.IsNullOrWhiteSpace(fileName))
      {
        return;
      }
      
      // Runs without a transaction here.
      new ExportResultsToCSVMgr(view, fileName).Export();
    }

    #endregion
  }

  /// <summary>
  /// Refreshes analysis results shown in a view. Expects two parameters: View and
  /// CalculationSetting.
  /// </summary>
  public class ExternalEventUpdateDisplay : DualModeEventHandler
  {
    #region Class Member Methods

    public override string GetName()
    {
      return "SolarRadiation_UpdateDisplay";
    }

    /// <summary>
    /// The UIApplication overload does the same update and then refreshes the active view.
    /// </summary>
    public override void Execute(UIApplication app)
    {
      Execute(app.Application);

      // Refesh, so that it will rebuild the geometry (region).
      app.ActiveUIDocument.RefreshActiveView();
    }

    public override void Execute(Autodesk.Revit.ApplicationServices.Application app)
    {
      InsolationAnalysisModel Model = Singleton<InsolationAnalysisModel>.GetInstance();

      // Retrieve the parameter.
      object[] objArr = Model.ExternalEventMgr.GetParameters(ExternalEventTaskType.UpdateDisplay);
      if (objArr == null || objArr.Length != 2)
      {
        return;
      }

      // Parameter - ActiveView.
      View view = objArr[0] as View;
      if (!ViewUtility.IsViewValid(view))
      {
        return;
      }

      // Parameter - CalculationSetting.
      CalculationSetting calcSetting = objArr[1] as CalculationSetting;      
      if (calcSetting == null)
      {
        return;
      }

      using (Transaction transaction = new Transaction(view.Document))
      {
        transaction.Start(Properties.Resources.TransactionUpdateDisplay);

        // Auto-export happens before Update, inside the same transaction, so it runs whether or
        // not Update later succeeds.
        if (calcSetting.AutoExportResults)
        {
          // The location is read from a static member of CalculationSetting, not from the
          // calcSetting argument, and a null location skips the export.
          string location = CalculationSetting.m_AutoExportLocationString;
          if (location != null)
          {
            new ExportResultsToCSVMgr(view, location).Export();
          }
        }
        // A false return rolls back the display changes made in this transaction.
        if (!Model.VisualizationMgr.Update(view, Model.CalculationPointMgr, calcSetting))
        {
          transaction.RollBack();
          return;
        }
        else
        {
          transaction.Commit();
        }
      }
    }

    #endregion

  }

  /// <summary>
  /// Takes no parameters; the true argument is passed as given.
  /// </summary>
  public class ExternalEventUpdateInsolationDialog : DualModeEventHandler
  {
    #region Class Member Methods

    public override string GetName()
    {
      return "SolarRadiation_UpdateInsolationDialog";
    }

    public override void Execute(Autodesk.Revit.ApplicationServices.Application app)
    {
      Form_Insolation form_Insolation = Singleton<Form_Insolation>.GetInstance();
      if (form_Insolation != null)
        form_Insolation.UpdateInsolationDialog(true);
    }

    #endregion

  }

  /// <summary>
  /// Expects two parameters: a valid View and a boxed bool, both forwarded to the model.
  /// </summary>
  public class ExternalEventUpdateAnalysisResultsIfRequired : DualModeEventHandler
  {
    #region Class Member Methods

    public override string GetName()
    {
      return "SolarRadiation_UpdateAnalysisResultsIfRequired";
    }

    public override void Execute(Autodesk.Revit.ApplicationServices.Application app)
    {
      InsolationAnalysisModel Model = Singleton<InsolationAnalysisModel>.GetInstance();

      // Retrieve the parameter.
      object[] objArr = Model.ExternalEventMgr.GetParameters(ExternalEventTaskType.UpdateAnalysisResultsIfRequired);
      if (objArr == null || objArr.Length != 2)
      {
        return;
      }
      
      // Parameter - ActiveView.
      View view = objArr[0] as View;
      if (!ViewUtility.IsViewValid(view))
      {
        return;
      }

      // Parameter - IsUpdatingDialog.
      bool isUpdatingDialog = (bool)objArr[1];

      Model.UpdateAnalysisResultsIfRequired(view, isUpdatingDialog);
    }

    #endregion
  }
}
