// Stand-in for the host program's API: the application services (Autodesk.Revit.ApplicationServices), the
// creation factory (Autodesk.Revit.Creation) and the host's exception types (Autodesk.Revit.Exceptions).
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.ApplicationServices
{
    /// <summary>The host session: open documents, shared parameter file, application events.</summary>
    public class Application
    {
        internal readonly List<Document> m_documents = new List<Document>();
        internal Autodesk.Revit.UI.UIApplication m_ui;

        public Application() { ControlledApplication = new ControlledApplication(this); }

        internal ControlledApplication ControlledApplication { get; }
        public Autodesk.Revit.Creation.Application Create { get; } = new Autodesk.Revit.Creation.Application();
        public DocumentSet Documents => new DocumentSet(m_documents);
        public string SharedParametersFilename { get; set; } = "";
        public string VersionName => "Host stand-in";
        /// <summary>Where add-ins keep their data: ~/.local/share/HostApi/Addins (created on demand).</summary>
        public string CurrentUsersAddinsDataFolderPath =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "HostApi", "Addins");
        /// <summary>Set by the host program when it replays a journal (never, here).</summary>
        public bool JournalPlaying { get; set; }
        public bool IsJournalPlaying() => JournalPlaying;

        /// <summary>Opens a model file (plain XML, see ModelFile) as a new document.</summary>
        public Document OpenDocumentFile(string fileName)
        {
            var doc = ModelFile.Load(this, fileName);
            m_documents.Add(doc);
            return doc;
        }

        /// <summary>The shared parameter file named by SharedParametersFilename; null when it is unset or missing.</summary>
        public DefinitionFile OpenSharedParameterFile()
        {
            if (string.IsNullOrEmpty(SharedParametersFilename) || !File.Exists(SharedParametersFilename)) return null;
            return new DefinitionFile(SharedParametersFilename);
        }
    }

    /// <summary>The application as add-ins see it at startup: its events.</summary>
    public class ControlledApplication
    {
        internal ControlledApplication(Application app) { }

        public event EventHandler<DocumentChangedEventArgs> DocumentChanged;
        public event EventHandler<DocumentClosingEventArgs> DocumentClosing;
        public event EventHandler<DocumentClosedEventArgs> DocumentClosed;

        // The host reports a failing handler and goes on.
        internal void OnDocumentChanged(DocumentChangedEventArgs e) => Raise(DocumentChanged, e);
        internal void OnDocumentClosing(DocumentClosingEventArgs e) => Raise(DocumentClosing, e);
        internal void OnDocumentClosed(DocumentClosedEventArgs e) => Raise(DocumentClosed, e);

        internal void Raise<T>(EventHandler<T> handler, T e)
        {
            if (handler == null) return;
            foreach (EventHandler<T> h in handler.GetInvocationList())
            {
                try { h(this, e); }
                catch (Exception ex) { Console.Error.WriteLine("An add-in's " + typeof(T).Name.Replace("EventArgs", "") + " handler failed: " + ex); }
            }
        }
    }
}

namespace Autodesk.Revit.Creation
{
    public class Application
    {
        public CategorySet NewCategorySet() => new CategorySet();
        public InstanceBinding NewInstanceBinding(CategorySet categorySet) => new InstanceBinding(categorySet);
        public Options NewGeometryOptions() => new Options();
    }
}

namespace Autodesk.Revit.Exceptions
{
    public class ApplicationException : System.ApplicationException
    {
        public ApplicationException(string message) : base(message) { }
    }
    public class InternalException : ApplicationException
    {
        public InternalException(string message) : base(message) { }
    }
    public class InvalidObjectException : InvalidOperationException
    {
        public InvalidObjectException(string message) : base(message) { }
    }
    public class ModificationOutsideTransactionException : InvalidOperationException
    {
        public ModificationOutsideTransactionException(string message) : base(message) { }
    }
    public class InvalidOperationException : System.InvalidOperationException
    {
        public InvalidOperationException(string message) : base(message) { }
    }
    public class ArgumentException : System.ArgumentException
    {
        public ArgumentException(string message) : base(message) { }
    }
    public class ArgumentsInconsistentException : ArgumentException
    {
        public ArgumentsInconsistentException(string message) : base(message) { }
    }
    public class ArgumentOutOfRangeException : ArgumentException
    {
        public ArgumentOutOfRangeException(string message) : base(message) { }
    }
    /// <summary>What the user's cancel (Esc) raises in a pick.</summary>
    public class OperationCanceledException : System.OperationCanceledException
    {
        public OperationCanceledException(string message) : base(message) { }
    }
}
