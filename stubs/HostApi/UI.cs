// Stand-in for the host program's API (Autodesk.Revit.UI, .UI.Events, .UI.Selection): the UI application and
// documents, add-in interfaces, ribbon (recorded), external events (queued, run when the host is idle),
// task dialogs (printed, answered from a queue) and picking (answered from the model file's picks).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.UI.Selection;

namespace Autodesk.Revit.UI
{
    public enum Result { Failed = -1, Succeeded = 0, Cancelled = 1 }

    public class UIApplication
    {
        internal readonly List<UIControlledApplication> m_controlled = new List<UIControlledApplication>();

        public UIApplication(Autodesk.Revit.ApplicationServices.Application application) { Application = application; application.m_ui = this; }

        public Autodesk.Revit.ApplicationServices.Application Application { get; }
        public UIDocument ActiveUIDocument { get; private set; }
        /// <summary>Set by the host program to the Handle of its main window (dialogs use it as their owner).</summary>
        public IntPtr MainWindowHandle { get; set; }
        /// <summary>Ribbon panels the add-ins made (recorded, not drawn).</summary>
        public List<RibbonPanel> RibbonPanels { get; } = new List<RibbonPanel>();
        /// <summary>Commands the add-ins posted (recorded; the host's own commands are not rebuilt).</summary>
        public List<RevitCommandId> PostedCommands { get; } = new List<RevitCommandId>();

        /// <summary>Opens a model file, makes it the active document and raises ViewActivated for its active view.</summary>
        public UIDocument OpenAndActivateDocument(string fileName)
        {
            var doc = Application.OpenDocumentFile(fileName);
            ActiveUIDocument = new UIDocument(this, doc);
            if (doc.ActiveView != null) RaiseViewActivated(null, doc.ActiveView);
            return ActiveUIDocument;
        }

        public void PostCommand(RevitCommandId commandId)
        {
            Console.WriteLine("[host] command posted: " + commandId.Name);
            PostedCommands.Add(commandId);
        }

        /// <summary>What the host does when the active document closes: the last opened of the remaining documents
        /// becomes active and ViewActivated is raised for its active view.</summary>
        internal void ActivateRemaining(Document closed)
        {
            if (ActiveUIDocument == null || ActiveUIDocument.Document != closed) return;
            var next = Application.m_documents.LastOrDefault();
            ActiveUIDocument = next == null ? null : new UIDocument(this, next);
            if (next?.ActiveView != null) RaiseViewActivated(closed.ActiveView, next.ActiveView);
        }

        internal void RaiseViewActivated(View previous, View current)
        {
            var e = new ViewActivatedEventArgs(current.Document, previous, current);
            foreach (var c in m_controlled) c.ControlledApplication.Raise(c.m_viewActivated, e);
        }
    }

    public class UIDocument
    {
        internal UIDocument(UIApplication app, Document doc) { Application = app; Document = doc; Selection = new Autodesk.Revit.UI.Selection.Selection(doc); }
        public UIApplication Application { get; }
        public Document Document { get; }
        public Autodesk.Revit.UI.Selection.Selection Selection { get; }

        /// <summary>Setting it switches the active view and raises ViewActivated (the host program and tests use it).</summary>
        public View ActiveView
        {
            get => Document.ActiveView;
            set
            {
                var previous = Document.ActiveView;
                if (value == null || value == previous) return;
                if (value.Document != Document) throw new Autodesk.Revit.Exceptions.ArgumentException("The view is not in this document.");
                Document.ActiveView = value;
                Application.RaiseViewActivated(previous, value);
            }
        }

        /// <summary>
        /// An empty body: nothing is redrawn here, whereas Revit's RefreshActiveView redraws the
        /// active view on screen.
        /// </summary>
        public void RefreshActiveView() { }
    }

    /// <summary>The application an add-in sees at startup.</summary>
    public class UIControlledApplication
    {
        private readonly UIApplication m_app;
        internal EventHandler<ViewActivatedEventArgs> m_viewActivated;

        public UIControlledApplication(UIApplication application)
        {
            m_app = application;
            application.m_controlled.Add(this);
            ControlledApplication = application.Application.ControlledApplication;
        }

        public Autodesk.Revit.ApplicationServices.ControlledApplication ControlledApplication { get; }
        /// <summary>
        /// A new random GUID for each instance, whereas Revit gives the id the add-in was
        /// registered with in its manifest.
        /// </summary>
        public AddInId ActiveAddInId { get; set; } = new AddInId(Guid.NewGuid());
        public event EventHandler<ViewActivatedEventArgs> ViewActivated { add => m_viewActivated += value; remove => m_viewActivated -= value; }

        public List<RibbonPanel> GetRibbonPanels(Tab tab) => m_app.RibbonPanels.Where(p => p.Tab == tab).ToList();

        public RibbonPanel CreateRibbonPanel(Tab tab, string panelName)
        {
            if (m_app.RibbonPanels.Any(p => p.Tab == tab && p.Name == panelName)) throw new Autodesk.Revit.Exceptions.ArgumentException("A panel with this name already exists.");
            var panel = new RibbonPanel(tab, panelName);
            m_app.RibbonPanels.Add(panel);
            return panel;
        }
    }

    public class ExternalCommandData
    {
        public ExternalCommandData(UIApplication application, View view) { Application = application; View = view; }
        public UIApplication Application { get; }
        public View View { get; }
        public IDictionary<string, string> JournalData { get; } = new Dictionary<string, string>();
    }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalEventHandler
    {
        void Execute(UIApplication app);
        string GetName();
    }

    public enum ExternalEventRequest { Accepted, Pending, Denied, TimedOut }

    /// <summary>Raise queues the event; the host program runs the queued handlers when it is idle (RunPending).</summary>
    public class ExternalEvent : IDisposable
    {
        private static readonly Queue<ExternalEvent> s_queue = new Queue<ExternalEvent>();
        private readonly IExternalEventHandler m_handler;
        private bool m_disposed;

        private ExternalEvent(IExternalEventHandler handler) { m_handler = handler; }

        public static ExternalEvent Create(IExternalEventHandler handler) => new ExternalEvent(handler);
        public static ExternalEvent CreateJournalable(IExternalEventHandler handler) => new ExternalEvent(handler);

        public bool IsPending { get; private set; }

        public ExternalEventRequest Raise()
        {
            if (m_disposed) return ExternalEventRequest.Denied;
            if (IsPending) return ExternalEventRequest.Pending;
            IsPending = true;
            s_queue.Enqueue(this);
            return ExternalEventRequest.Accepted;
        }

        public void Dispose() => m_disposed = true;

        /// <summary>Number of raised events waiting to run.</summary>
        public static int PendingCount => s_queue.Count;

        /// <summary>Hook for the host program's idle loop and tests: runs the handlers raised so far (events raised
        /// while they run wait for the next call). A failing handler is reported and the others still run.</summary>
        public static int RunPending(UIApplication app)
        {
            int n = s_queue.Count, ran = 0;
            for (int i = 0; i < n && s_queue.Count > 0; i++)
            {
                var ev = s_queue.Dequeue();
                ev.IsPending = false;
                if (ev.m_disposed) continue;
                ran++;
                try { ev.m_handler.Execute(app); }
                catch (Exception ex) { Console.Error.WriteLine("External event " + ev.m_handler.GetName() + " failed: " + ex); }
            }
            return ran;
        }
    }

    public enum TaskDialogResult { None = 0, Ok = 1, Cancel = 2, Retry = 4, Yes = 6, No = 7, Close = 8, CommandLink1 = 1001, CommandLink2 = 1002, CommandLink3 = 1003, CommandLink4 = 1004 }

    [Flags]
    public enum TaskDialogCommonButtons { None = 0, Ok = 1, Yes = 2, No = 4, Cancel = 8, Retry = 16, Close = 32 }

    public enum TaskDialogCommandLinkId { CommandLink1 = 1001, CommandLink2 = 1002, CommandLink3 = 1003, CommandLink4 = 1004 }

    public enum TaskDialogIcon { TaskDialogIconNone, TaskDialogIconWarning, TaskDialogIconError, TaskDialogIconInformation, TaskDialogIconShield }

    /// <summary>Prints its title and main instruction and answers with the next queued answer (model file
    /// &lt;Answer result=".."/&gt; or QueueAnswer), else its DefaultButton, else Close.</summary>
    public class TaskDialog
    {
        private static readonly Queue<TaskDialogResult> s_answers = new Queue<TaskDialogResult>();
        private readonly Dictionary<TaskDialogCommandLinkId, string> m_links = new Dictionary<TaskDialogCommandLinkId, string>();

        public TaskDialog(string title) { Title = title; }

        public string Title { get; }
        public bool TitleAutoPrefix { get; set; } = true;
        public bool AllowCancellation { get; set; } = true;
        public string MainInstruction { get; set; } = "";
        public string MainContent { get; set; } = "";
        public TaskDialogIcon MainIcon { get; set; }
        public TaskDialogResult DefaultButton { get; set; }
        public TaskDialogCommonButtons CommonButtons { get; set; }
        public IDictionary<TaskDialogCommandLinkId, string> CommandLinks => m_links;

        /// <summary>Dialogs shown so far, for tests.</summary>
        public static List<TaskDialog> Shown { get; } = new List<TaskDialog>();

        /// <summary>Queues the answer of the next dialog.</summary>
        public static void QueueAnswer(TaskDialogResult result) => s_answers.Enqueue(result);
        public static void ClearAnswers() => s_answers.Clear();

        public void AddCommandLink(TaskDialogCommandLinkId id, string mainContent) => m_links[id] = mainContent;
        /// <summary>
        /// The supporting content is ignored here; Revit shows it as a second line under the
        /// command link's main text.
        /// </summary>
        public void AddCommandLink(TaskDialogCommandLinkId id, string mainContent, string supportingContent) => m_links[id] = mainContent;

        public TaskDialogResult Show()
        {
            Console.WriteLine("[TaskDialog] " + Title + ": " + MainInstruction);
            Shown.Add(this);
            var answer = s_answers.Count > 0 ? s_answers.Dequeue() : DefaultButton != TaskDialogResult.None ? DefaultButton : TaskDialogResult.Close;
            Console.WriteLine("[TaskDialog] -> " + answer);
            return answer;
        }

        public static TaskDialogResult Show(string title, string mainInstruction) => Show(title, mainInstruction, TaskDialogCommonButtons.Close);

        public static TaskDialogResult Show(string title, string mainInstruction, TaskDialogCommonButtons buttons) =>
            new TaskDialog(title) { MainInstruction = mainInstruction, CommonButtons = buttons }.Show();

        public static TaskDialogResult Show(string title, string mainInstruction, TaskDialogCommonButtons buttons, TaskDialogResult defaultButton) =>
            new TaskDialog(title) { MainInstruction = mainInstruction, CommonButtons = buttons, DefaultButton = defaultButton }.Show();
    }

    public enum PostableCommand { AnalysisDisplayLegend, SunSettingDialog }

    public class RevitCommandId
    {
        private RevitCommandId(string name) { Name = name; }
        public string Name { get; }
        public static RevitCommandId LookupPostableCommandId(PostableCommand command) => new RevitCommandId(command.ToString());
    }

    public static class FedRampSupportService
    {
        /// <summary>This machine is no such environment.</summary>
        public static bool CheckFedRampEnvironment(bool showMessage) => false;
    }

    public enum Tab { AddIns, Analyze }

    public class RibbonPanel
    {
        internal RibbonPanel(Tab tab, string name) { Tab = tab; Name = name; }
        public Tab Tab { get; }
        public string Name { get; }
        public List<RibbonItem> Items { get; } = new List<RibbonItem>();

        public RibbonItem AddItem(RibbonItemData itemData)
        {
            // Only push-button data is accepted: any other RibbonItemData type fails this cast
            // with InvalidCastException, whereas Revit's AddItem also builds other item kinds such
            // as pulldown and split buttons.
            var b = (PushButtonData)itemData;
            var item = new PushButton(b);
            Items.Add(item);
            return item;
        }
    }

    public class RibbonItem
    {
        internal RibbonItem(string name, string text) { Name = name; ItemText = text; }
        public string Name { get; }
        public string ItemText { get; set; }
        public string ToolTip { get; set; }
        public bool Enabled { get; set; } = true;
    }

    public class PushButton : RibbonItem
    {
        internal PushButton(PushButtonData d) : base(d.Name, d.Text)
        {
            AssemblyName = d.AssemblyName; ClassName = d.ClassName; LargeImage = d.LargeImage; Image = d.Image; ToolTip = d.ToolTip; ContextualHelp = d.ContextualHelp;
        }
        public string AssemblyName { get; }
        public string ClassName { get; }
        public ImageSource LargeImage { get; set; }
        public ImageSource Image { get; set; }
        public ContextualHelp ContextualHelp { get; }
    }

    public abstract class RibbonItemData
    {
        internal RibbonItemData(string name) { Name = name; }
        public string Name { get; }
        public string ToolTip { get; set; }
    }

    public abstract class ButtonData : RibbonItemData
    {
        internal ButtonData(string name, string text) : base(name) { Text = text; }
        public string Text { get; set; }
        public ImageSource LargeImage { get; set; }
        public ImageSource Image { get; set; }
        internal ContextualHelp ContextualHelp;
        public void SetContextualHelp(ContextualHelp contextualHelp) => ContextualHelp = contextualHelp;
    }

    public class PushButtonData : ButtonData
    {
        public PushButtonData(string name, string text, string assemblyName, string className) : base(name, text)
        {
            AssemblyName = assemblyName; ClassName = className;
        }
        public string AssemblyName { get; set; }
        public string ClassName { get; set; }
    }

    public enum ContextualHelpType { None, Url, ContextId, ChmFile }

    public class ContextualHelp
    {
        public ContextualHelp(ContextualHelpType type, string helpPath) { HelpType = type; HelpPath = helpPath; }
        public ContextualHelpType HelpType { get; }
        public string HelpPath { get; }
    }
}

namespace Autodesk.Revit.UI.Events
{
    public class ViewActivatedEventArgs : EventArgs
    {
        public ViewActivatedEventArgs(Document document, View previousActiveView, View currentActiveView)
        {
            Document = document; PreviousActiveView = previousActiveView; CurrentActiveView = currentActiveView;
        }
        public Document Document { get; }
        public View PreviousActiveView { get; }
        public View CurrentActiveView { get; }
    }

    public class ExecutedEventArgs : EventArgs
    {
        public ExecutedEventArgs(Document activeDocument) { ActiveDocument = activeDocument; }
        public Document ActiveDocument { get; }
    }

    public class CanExecuteEventArgs : EventArgs
    {
        public CanExecuteEventArgs(Document activeDocument) { ActiveDocument = activeDocument; }
        public Document ActiveDocument { get; }
        public bool CanExecute { get; set; }
    }
}

namespace Autodesk.Revit.UI.Selection
{
    public enum ObjectType { Nothing, Element, PointOnElement, Edge, Face, LinkedElement }

    public interface ISelectionFilter
    {
        bool AllowElement(Element elem);
        bool AllowReference(Reference reference, XYZ position);
    }

    /// <summary>The user's picks come from the document's pick list (model file &lt;Pick ids=".."/&gt;).</summary>
    public class Selection
    {
        private readonly Document m_doc;
        private ICollection<ElementId> m_selected = new List<ElementId>();
        internal Selection(Document doc) { m_doc = doc; }

        public ICollection<ElementId> GetElementIds() => m_selected.ToList();
        public void SetElementIds(ICollection<ElementId> elementIds) => m_selected = elementIds.ToList();

        public IList<Reference> PickObjects(ObjectType objectType, string statusPrompt) => PickObjects(objectType, null, statusPrompt);
        /// <summary>
        /// The pre-selected references are dropped here, unlike Revit, which starts the pick with
        /// them already selected.
        /// </summary>
        public IList<Reference> PickObjects(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt, IList<Reference> pPreSelected) =>
            PickObjects(objectType, selectionFilter, statusPrompt);

        /// <summary>The faces of the picked elements shown in the active view that pass the filter (the user's picks
        /// are the whole selection). None: the user cancelled, OperationCanceledException.</summary>
        public IList<Reference> PickObjects(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt)
        {
            // The object type is not used, so the result is always face references, whereas Revit
            // returns element, edge or point references when those types are asked for.
            Console.WriteLine("[host] pick: " + statusPrompt);
            var result = new List<Reference>();
            foreach (var pick in m_doc.Picks)
            {
                var parts = pick.Split(':');
                var e = m_doc.GetElement(new ElementId(long.Parse(parts[0])));
                if (e == null || m_doc.ActiveView != null && !m_doc.ActiveView.Shows(e) || selectionFilter != null && !selectionFilter.AllowElement(e)) continue;
                var geom = e.get_Geometry(new Options { ComputeReferences = true });
                if (geom == null) continue;
                foreach (Face f in geom.OfType<Solid>().SelectMany(s => s.Faces.Cast<Face>()))
                {
                    if (parts.Length > 1 && f.Reference.FaceIndex != int.Parse(parts[1])) continue;
                    var box = f.GetBoundingBox();
                    var centre = f.Evaluate(new UV((box.Min.U + box.Max.U) / 2, (box.Min.V + box.Max.V) / 2));
                    if ((selectionFilter == null || selectionFilter.AllowReference(f.Reference, centre)) && !result.Contains(f.Reference)) result.Add(f.Reference);
                }
            }
            if (result.Count == 0) throw new Autodesk.Revit.Exceptions.OperationCanceledException("The user aborted the pick operation.");
            return result;
        }
    }
}
