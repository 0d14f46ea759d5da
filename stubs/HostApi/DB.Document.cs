// Stand-in for the host program's API (Autodesk.Revit.DB, .DB.Events): the in-memory document, transactions with
// undo, change notification (DocumentChanged, updaters), element collectors and filters, image export.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.DB
{
    public class Document
    {
        private readonly SortedDictionary<long, Element> m_elements = new SortedDictionary<long, Element>();
        private readonly List<Transaction> m_open = new List<Transaction>();
        private long m_nextId = 100000;
        internal bool m_loading, m_readOnly;

        internal Document(Autodesk.Revit.ApplicationServices.Application app, string title, bool isFamily)
        {
            Application = app;
            Title = title ?? "";
            IsFamilyDocument = isFamily;
            m_loading = true;
            if (isFamily) FamilyManager = new FamilyManager();
            else
            {
                ProjectInformation = AddElement(new ProjectInfo(this));
                SiteLocation = AddElement(new SiteLocation(this));
                ActiveProjectLocation = AddElement(new ProjectLocation(this));
                var text = AddElement(new TextNoteType(this, "3/32\" Arial"));
                text.AddParameter(new InternalDefinition("Text Font", GroupTypeId.Graphics, StorageType.String), "Arial", BuiltInParameter.TEXT_FONT);
                text.AddParameter(new InternalDefinition("Text Size", GroupTypeId.Graphics, StorageType.Double), 3.0 / 32 / 12, BuiltInParameter.TEXT_SIZE)
                    .UnitTypeId = UnitTypeId.FractionalInches;
            }
            m_loading = false;
        }

        public Autodesk.Revit.ApplicationServices.Application Application { get; }
        public string Title { get; }
        public string PathName { get; internal set; } = "";
        public bool IsFamilyDocument { get; }
        public View ActiveView { get; internal set; }
        public ProjectInfo ProjectInformation { get; }
        public SiteLocation SiteLocation { get; }
        public ProjectLocation ActiveProjectLocation { get; }
        public Settings Settings { get; } = new Settings();
        public BindingMap ParameterBindings => m_bindings ?? (m_bindings = new BindingMap(this));
        private BindingMap m_bindings;
        public FamilyManager FamilyManager { get; }
        public DisplayUnit DisplayUnitSystem { get; internal set; } = DisplayUnit.METRIC;
        public MassDisplayTemporaryOverrideType MassDisplayTemporaryOverride { get; set; }

        /// <summary>What the user picks when the add-in asks (model file &lt;Pick ids=".."/&gt;): "elementId" takes
        /// every face of the element, "elementId:faceIndex" one face. Empty: picking is cancelled.</summary>
        public List<string> Picks { get; } = new List<string>();

        public IEnumerable<Element> Elements => m_elements.Values;

        public Element GetElement(ElementId id) => id != null && m_elements.TryGetValue(id.Value, out var e) ? e : null;
        public Element GetElement(Reference reference) => reference == null ? null : GetElement(reference.ElementId);
        public Element GetElement(string uniqueId) => m_elements.Values.FirstOrDefault(e => e.UniqueId == uniqueId);
        internal bool ContainsElement(Element e) => e.Id != ElementId.InvalidElementId && m_elements.TryGetValue(e.Id.Value, out var x) && x == e;

        /// <summary>Adds a new element (inside a transaction, except while the model file is read and for analysis
        /// results, which the host lets the code add at any time).</summary>
        internal T AddElement<T>(T e, bool withoutTransaction = false, long? id = null) where T : Element
        {
            bool record = !m_loading && !(withoutTransaction && m_open.Count == 0);
            if (record) RequireTransaction();
            if (id.HasValue && m_elements.ContainsKey(id.Value)) throw new Autodesk.Revit.Exceptions.ArgumentException("Element id " + id + " is used twice.");
            while (m_elements.ContainsKey(m_nextId)) m_nextId++;
            e.Id = new ElementId(id ?? m_nextId++);
            m_elements[e.Id.Value] = e;
            if (record) Current.Record(e, ChangeType.Addition, () => m_elements.Remove(e.Id.Value));
            if (m_bindings != null) m_bindings.AddBoundParameters(e);
            return e;
        }

        /// <summary>Hook for the host program and tests (and the model file): adds a mass, a box between two corners.</summary>
        public FamilyInstance AddMass(string name, XYZ corner1, XYZ corner2, long? id = null)
        {
            var family = AddElement(new Family(this, name));
            var mass = AddElement(new FamilyInstance(this, AddElement(new FamilySymbol(this, family, BuiltInCategory.OST_Mass)), name), id: id);
            mass.Place(corner1, corner2);
            return mass;
        }

        /// <summary>Hook for the host program and tests (and the model file): adds a flat roof, a box between two corners.</summary>
        public RoofBase AddRoof(string name, XYZ corner1, XYZ corner2, long? id = null)
        {
            var roof = AddElement(new RoofBase(this, name), id: id);
            roof.Place(corner1, corner2);
            return roof;
        }

        /// <summary>Deletes the element and the elements owned by it (a view's sun settings and results).</summary>
        public ICollection<ElementId> Delete(ElementId elementId)
        {
            var e = GetElement(elementId) ?? throw new Autodesk.Revit.Exceptions.ArgumentException("The element does not exist in the document.");
            RequireTransaction();
            var gone = new List<Element> { e };
            gone.AddRange(m_elements.Values.Where(x => x.OwnerViewId == elementId));
            foreach (var x in gone)
            {
                m_elements.Remove(x.Id.Value);
                Current.Record(x, ChangeType.Deletion, () => m_elements[x.Id.Value] = x);
            }
            return gone.Select(x => x.Id).ToList();
        }

        /// <summary>Records a change of an element with the way to undo it; refuses changes outside a transaction.</summary>
        internal void Change(Element e, Action undo, bool geometry = false)
        {
            if (m_loading || !ContainsElement(e)) return;
            RequireTransaction();
            Current.Record(e, geometry ? ChangeType.Geometry : ChangeType.Modification, undo);
        }

        private void RequireTransaction()
        {
            if (!m_loading && m_open.Count == 0)
                throw new Autodesk.Revit.Exceptions.ModificationOutsideTransactionException("Modification of the document is forbidden because there is no open transaction.");
        }

        private Transaction Current => m_open[m_open.Count - 1];

        internal void Open(Transaction t)
        {
            if (m_readOnly) throw new Autodesk.Revit.Exceptions.InvalidOperationException("Starting a transaction is not permitted while the document is being notified of changes.");
            // This stub lets a second Transaction start while another is still open on the
            // document. Revit refuses that and uses SubTransaction for nested work.
            m_open.Add(t);
        }

        /// <summary>A transaction started while another is open is nested (the code opens one inside another): it hands
        /// its changes to the outer one. The outermost runs the updaters (still inside the transaction), then raises
        /// DocumentChanged with its name. While DocumentChanged runs the document is read-only, as in the host.</summary>
        internal void Close(Transaction t, bool commit)
        {
            if (m_open.Count == 0 || Current != t) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction is not the innermost open transaction.");
            if (!commit)
            {
                for (int i = t.m_changes.Count - 1; i >= 0; i--) t.m_changes[i].Undo?.Invoke();
                m_open.RemoveAt(m_open.Count - 1);
                return;
            }
            if (m_open.Count > 1)
            {
                m_open.RemoveAt(m_open.Count - 1);
                Current.m_changes.AddRange(t.m_changes);
                return;
            }
            UpdaterRegistry.Run(this, t.m_changes);
            m_open.RemoveAt(0);
            var args = Summarize(t);
            if (args != null) RaiseDocumentChanged(args);
        }

        private DocumentChangedEventArgs Summarize(Transaction t)
        {
            var added = new List<ElementId>(); var deleted = new List<ElementId>(); var modified = new List<ElementId>();
            foreach (var c in t.m_changes)
            {
                var id = c.Element.Id;
                if (c.Type == ChangeType.Addition) added.Add(id);
                else if (c.Type == ChangeType.Deletion)
                {
                    if (added.Remove(id)) continue;
                    deleted.Add(id);
                }
                else if (!modified.Contains(id)) modified.Add(id);
            }
            modified.RemoveAll(id => added.Contains(id) || deleted.Contains(id));
            added = added.Distinct().Where(id => GetElement(id) != null).ToList();
            if (added.Count + deleted.Count + modified.Count == 0 && t.m_changes.Count == 0) return null;
            return new DocumentChangedEventArgs(this, added, modified, deleted.Distinct().ToList(), t.m_names, UndoOperation.TransactionCommitted);
        }

        private void RaiseDocumentChanged(DocumentChangedEventArgs args)
        {
            m_readOnly = true;
            try { Application.ControlledApplication.OnDocumentChanged(args); }
            finally { m_readOnly = false; }
        }

        /// <summary>Hook for the host program: closing the document raises DocumentClosing, activates a remaining document if it was the active one, and raises DocumentClosed.</summary>
        public bool Close(bool saveModified = false)
        {
            // saveModified is never read here, so nothing is saved, unlike Revit, which saves the
            // modified document first when it is true.
            var app = Application.ControlledApplication;
            app.OnDocumentClosing(new DocumentClosingEventArgs(this));
            Application.m_documents.Remove(this);
            Application.m_ui?.ActivateRemaining(this);
            app.OnDocumentClosed(new DocumentClosedEventArgs());
            return true;
        }

        /// <summary>
        /// The body is empty in this stub, so nothing is recomputed; in Revit, Regenerate updates
        /// the document's elements and geometry to reflect the changes made so far.
        /// </summary>
        public void Regenerate() { }

        public Document EditFamily(Family family)
        {
            // This gives a new, empty family document, so none of the family's own content can be
            // read or edited here; in Revit, EditFamily opens a copy of the family's content for
            // editing.
            var doc = new Document(Application, family.Name, true);
            doc.m_family = family;
            return doc;
        }
        private Family m_family;

        /// <summary>
        /// targetDocument is ignored and nothing is loaded; the call only returns the Family kept
        /// by EditFamily, and null for any other document. In Revit, LoadFamily loads this family
        /// document into the target document and returns the Family there.
        /// </summary>
        public Family LoadFamily(Document targetDocument) => m_family;

        /// <summary>Writes a blank PNG of the size the options ask for (a nominal 800×600 view; the renderer is not rebuilt).</summary>
        public void ExportImage(ImageExportOptions options)
        {
            int w, h;
            if (options.ZoomType == ZoomFitType.FitToPage)
            {
                if (options.FitDirection == FitDirectionType.Horizontal) { w = options.PixelSize; h = options.PixelSize * 3 / 4; }
                else { h = options.PixelSize; w = options.PixelSize * 4 / 3; }
            }
            else
            {
                double dpi = options.ImageResolution == ImageResolution.DPI_600 ? 600 : options.ImageResolution == ImageResolution.DPI_300 ? 300
                    : options.ImageResolution == ImageResolution.DPI_150 ? 150 : 72;
                double scale = options.Zoom / 100.0 * dpi / 72;
                w = (int)(800 * scale); h = (int)(600 * scale);
            }
            using (var bmp = new System.Drawing.Bitmap(Math.Max(1, w), Math.Max(1, h)))
            {
                using (var g = System.Drawing.Graphics.FromImage(bmp)) g.Clear(System.Drawing.Color.White);
                // The file is always a PNG, whatever ShadowViewsFileType, HLRandWFViewsFileType
                // and ExportRange ask for. Revit writes the image format those options name, for
                // the range of views ExportRange selects.
                bmp.Save(options.FilePath, System.Drawing.Imaging.ImageFormat.Png);
            }
        }

        /// <summary>Adds an image view named after options.ViewName.</summary>
        public ElementId SaveToProjectAsImage(ImageExportOptions options)
        {
            if (!ImageExportOptions.IsValidForSaveToProjectAsImage(options, this))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The image view name is not valid.");
            // The new image view holds no picture in this stub, unlike Revit, which puts the
            // rendered image of the export into it.
            return AddElement(new ImageView(this, options.ViewName)).Id;
        }
    }

    public enum MassDisplayTemporaryOverrideType { NoOverride, ShowMass }

    public class DocumentSet : IEnumerable
    {
        private readonly IList<Document> m_docs;
        internal DocumentSet(IList<Document> docs) { m_docs = docs; }
        public int Size => m_docs.Count;
        public bool IsEmpty => m_docs.Count == 0;
        public IEnumerator GetEnumerator() => m_docs.GetEnumerator();
    }

    public class ElementSet : IEnumerable
    {
        private readonly List<Element> m_items = new List<Element>();
        public int Size => m_items.Count;
        public void Insert(Element e) => m_items.Add(e);
        public IEnumerator GetEnumerator() => m_items.GetEnumerator();
    }

    public enum TransactionStatus { Uninitialized, Started, RolledBack, Committed, Pending, Error, Proceed }

    public class Transaction : IDisposable
    {
        internal readonly List<Change> m_changes = new List<Change>();
        internal readonly List<string> m_names = new List<string>();
        private readonly Document m_doc;
        private string m_name;

        public Transaction(Document document) : this(document, null) { }
        public Transaction(Document document, string name) { m_doc = document; m_name = name; }

        public TransactionStatus Status { get; private set; } = TransactionStatus.Uninitialized;
        public string GetName() => m_name;
        public void SetName(string name) => m_name = name;
        public bool HasStarted() => Status == TransactionStatus.Started;

        public TransactionStatus Start() => Start(m_name);
        public TransactionStatus Start(string name)
        {
            if (Status == TransactionStatus.Started) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction has already been started.");
            if (string.IsNullOrEmpty(name)) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction has no name.");
            m_doc.Open(this);
            m_name = name;
            m_changes.Clear();
            m_names.Clear();
            m_names.Add(name);
            return Status = TransactionStatus.Started;
        }

        public TransactionStatus Commit()
        {
            if (Status != TransactionStatus.Started) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction has not been started.");
            Status = TransactionStatus.Committed;
            m_doc.Close(this, true);
            return Status;
        }

        public TransactionStatus RollBack()
        {
            if (Status != TransactionStatus.Started) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction has not been started.");
            Status = TransactionStatus.RolledBack;
            m_doc.Close(this, false);
            return Status;
        }

        /// <summary>A transaction left open is rolled back.</summary>
        public void Dispose()
        {
            if (Status == TransactionStatus.Started) RollBack();
        }

        internal void Record(Element e, int type, Action undo) => m_changes.Add(new Change { Element = e, Type = type, Undo = undo });

        internal class Change
        {
            public Element Element;
            public int Type;
            public Action Undo;
        }
    }

    public class ChangeType
    {
        internal const int Geometry = 1, Addition = 2, Deletion = 4, Modification = 8;
        internal ChangeType(int mask) { Mask = mask; }
        internal int Mask { get; }
        public static ChangeType ConcatenateChangeTypes(ChangeType a, ChangeType b) => new ChangeType(a.Mask | b.Mask);
    }

    public enum ChangePriority { Annotations, FloorsRoofsStructuralWalls, GridsLevelsReferencePlanes, InteriorWalls, MEPAccessoriesFittingsSegmentsWires, MEPCalculations, MEPFixtures, MEPSystems, Massing, Rooms, RoofsCeilings, Structure, Views }

    public class AddInId
    {
        public AddInId(Guid value) { Value = value; }
        public Guid Value { get; }
    }

    public class UpdaterId : IEquatable<UpdaterId>
    {
        public UpdaterId(AddInId addInId, Guid updaterGuid) { AddInId = addInId; Guid = updaterGuid; }
        public AddInId AddInId { get; }
        public Guid Guid { get; }
        public bool Equals(UpdaterId other) => other != null && other.Guid == Guid;
        public override bool Equals(object obj) => Equals(obj as UpdaterId);
        public override int GetHashCode() => Guid.GetHashCode();
    }

    public interface IUpdater
    {
        void Execute(UpdaterData data);
        string GetAdditionalInformation();
        ChangePriority GetChangePriority();
        UpdaterId GetUpdaterId();
        string GetUpdaterName();
    }

    public class UpdaterData
    {
        private readonly Document m_doc;
        private readonly ICollection<ElementId> m_added, m_deleted, m_modified;
        internal UpdaterData(Document doc, ICollection<ElementId> added, ICollection<ElementId> deleted, ICollection<ElementId> modified)
        {
            m_doc = doc; m_added = added; m_deleted = deleted; m_modified = modified;
        }
        public Document GetDocument() => m_doc;
        public ICollection<ElementId> GetAddedElementIds() => m_added;
        public ICollection<ElementId> GetDeletedElementIds() => m_deleted;
        public ICollection<ElementId> GetModifiedElementIds() => m_modified;
    }

    /// <summary>Registered updaters and their triggers; when a transaction commits, each updater whose trigger
    /// matches a change is executed inside that transaction, before DocumentChanged.</summary>
    public static class UpdaterRegistry
    {
        private static readonly Dictionary<UpdaterId, IUpdater> s_updaters = new Dictionary<UpdaterId, IUpdater>();
        private static readonly List<(UpdaterId id, ElementFilter filter, ChangeType type)> s_triggers = new List<(UpdaterId, ElementFilter, ChangeType)>();

        public static void RegisterUpdater(IUpdater updater, bool isOptional)
        {
            // isOptional is ignored here. In Revit it marks the updater as optional, so a document
            // changed by it opens without a missing-updater warning when the updater is absent.
            var id = updater.GetUpdaterId();
            if (s_updaters.ContainsKey(id)) throw new Autodesk.Revit.Exceptions.ArgumentException("The updater is already registered.");
            s_updaters[id] = updater;
        }
        public static void UnregisterUpdater(UpdaterId id)
        {
            if (!s_updaters.Remove(id)) throw new Autodesk.Revit.Exceptions.ArgumentException("The updater is not registered.");
        }
        public static void AddTrigger(UpdaterId id, ElementFilter filter, ChangeType change)
        {
            if (!s_updaters.ContainsKey(id)) throw new Autodesk.Revit.Exceptions.ArgumentException("The updater is not registered.");
            s_triggers.Add((id, filter, change));
        }
        public static void RemoveAllTriggers(UpdaterId id) => s_triggers.RemoveAll(t => t.id.Equals(id));
        public static bool IsUpdaterRegistered(UpdaterId id) => s_updaters.ContainsKey(id);

        internal static void Run(Document doc, List<Transaction.Change> changes)
        {
            foreach (var pair in s_updaters.ToList())
            {
                var added = new List<ElementId>(); var deleted = new List<ElementId>(); var modified = new List<ElementId>();
                foreach (var (id, filter, type) in s_triggers.Where(t => t.id.Equals(pair.Key)))
                    foreach (var c in changes)
                    {
                        if ((type.Mask & c.Type) == 0 || !filter.PassesElement(c.Element)) continue;
                        var list = c.Type == ChangeType.Addition ? added : c.Type == ChangeType.Deletion ? deleted : modified;
                        if (!list.Contains(c.Element.Id)) list.Add(c.Element.Id);
                    }
                added.RemoveAll(id => doc.GetElement(id) == null);
                modified.RemoveAll(id => added.Contains(id) || doc.GetElement(id) == null);
                if (added.Count + deleted.Count + modified.Count == 0) continue;
                try { pair.Value.Execute(new UpdaterData(doc, added, deleted, modified)); }
                catch (Exception ex) { Console.Error.WriteLine("Updater " + pair.Value.GetUpdaterName() + " failed: " + ex.Message); }
            }
        }
    }

    public abstract class ElementFilter
    {
        public abstract bool PassesElement(Element element);
    }

    public class ElementCategoryFilter : ElementFilter
    {
        private readonly BuiltInCategory m_cat;
        public ElementCategoryFilter(BuiltInCategory category) { m_cat = category; }
        public override bool PassesElement(Element element) => element.Category != null && element.Category.BuiltInCategory == m_cat;
    }

    public class ElementClassFilter : ElementFilter
    {
        private readonly Type m_type;
        public ElementClassFilter(Type type) { m_type = type; }
        public override bool PassesElement(Element element) => m_type.IsInstanceOfType(element);
    }

    /// <summary>Elements of a document (or those shown in one view), narrowed by filters in any order.</summary>
    public class FilteredElementCollector : IEnumerable<Element>
    {
        private readonly Document m_doc;
        private readonly View m_view;
        private readonly List<Func<Element, bool>> m_tests = new List<Func<Element, bool>>();

        public FilteredElementCollector(Document document) { m_doc = document; }
        public FilteredElementCollector(Document document, ElementId viewId)
        {
            m_doc = document;
            m_view = document.GetElement(viewId) as View ?? throw new Autodesk.Revit.Exceptions.ArgumentException("viewId is not a view.");
        }

        public FilteredElementCollector OfClass(Type type) => WherePasses(new ElementClassFilter(type));
        public FilteredElementCollector OfCategory(BuiltInCategory category) => WherePasses(new ElementCategoryFilter(category));
        public FilteredElementCollector WherePasses(ElementFilter filter) { m_tests.Add(filter.PassesElement); return this; }
        public FilteredElementCollector WhereElementIsNotElementType() { m_tests.Add(e => !(e is ElementType)); return this; }

        public IList<Element> ToElements() => this.ToList();
        public ICollection<ElementId> ToElementIds() => this.Select(e => e.Id).ToList();

        /// <summary>
        /// A collector with no filter yields every element of the document (or of the view) in this
        /// stub. Revit throws instead when a collector without any filter is iterated.
        /// </summary>
        public IEnumerator<Element> GetEnumerator() =>
            m_doc.Elements.Where(e => (m_view == null || m_view.Shows(e)) && m_tests.All(t => t(e))).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public enum ExportRange { VisibleRegionOfCurrentView, CurrentView, SetOfViews }
    public enum ImageFileType { BMP, JPEGLossless, JPEGMedium, JPEGSmallest, PNG, TARGA, TIFF }
    public enum ZoomFitType { FitToPage, Zoom }
    public enum ImageResolution { DPI_72, DPI_150, DPI_300, DPI_600 }
    public enum FitDirectionType { Horizontal, Vertical }

    public class ImageExportOptions
    {
        public bool ShouldCreateWebSite { get; set; }
        public ExportRange ExportRange { get; set; }
        public ImageFileType ShadowViewsFileType { get; set; }
        public ImageFileType HLRandWFViewsFileType { get; set; }
        public ZoomFitType ZoomType { get; set; } = ZoomFitType.FitToPage;
        public int Zoom { get; set; } = 50;
        public ImageResolution ImageResolution { get; set; } = ImageResolution.DPI_72;
        public int PixelSize { get; set; } = 512;
        public FitDirectionType FitDirection { get; set; }
        public string ViewName { get; set; }
        public string FilePath { get; set; }

        /// <summary>True when the name is given and no view of the document has it yet.</summary>
        public static bool IsValidForSaveToProjectAsImage(ImageExportOptions options, Document doc) =>
            !string.IsNullOrWhiteSpace(options.ViewName) && !doc.Elements.OfType<View>().Any(v => v.Name == options.ViewName);
    }

    public enum UndoOperation { TransactionCommitted, TransactionUndone, TransactionRedone, TransactionRolledBack, TransactionGroupRolledBack }
}

namespace Autodesk.Revit.DB.Events
{
    public class DocumentChangedEventArgs : EventArgs
    {
        private readonly Document m_doc;
        private readonly ICollection<ElementId> m_added, m_modified, m_deleted;
        private readonly IList<string> m_names;
        public DocumentChangedEventArgs(Document doc, ICollection<ElementId> added, ICollection<ElementId> modified, ICollection<ElementId> deleted,
            IList<string> transactionNames, UndoOperation operation)
        {
            m_doc = doc; m_added = added; m_modified = modified; m_deleted = deleted; m_names = transactionNames.ToList(); Operation = operation;
        }
        public Document GetDocument() => m_doc;
        public ICollection<ElementId> GetAddedElementIds() => m_added.ToList();
        public ICollection<ElementId> GetModifiedElementIds() => m_modified.ToList();
        public ICollection<ElementId> GetDeletedElementIds() => m_deleted.ToList();
        public IList<string> GetTransactionNames() => m_names.ToList();
        public UndoOperation Operation { get; }
    }

    public class DocumentClosingEventArgs : EventArgs
    {
        public DocumentClosingEventArgs(Document doc) { Document = doc; }
        public Document Document { get; }
        /// <summary>
        /// Always false in this stub. Revit lets DocumentClosing be cancelled, except while the
        /// application itself is closing.
        /// </summary>
        public bool Cancellable => false;
    }

    public class DocumentClosedEventArgs : EventArgs { }

    public class ViewPrintedEventArgs : EventArgs
    {
        public ViewPrintedEventArgs(View view) { View = view; }
        public View View { get; }
    }
}
