using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using InsolationAnalysis;
using Xunit;
using HostProgram = Host.Program;
using Form = System.Windows.Forms.Form;
using View = Autodesk.Revit.DB.View;

namespace Tests.AddIn
{
    /// <summary>
    /// The host started as a user starts it, on the sample model, with the climate server on this
    /// machine: its window's message loop runs on a thread of its own, and the tests act on that
    /// thread, as the user's clicks would.
    /// </summary>
    public sealed class HostFixture : IDisposable
    {
        readonly ClimateServerFixture climate = new ClimateServerFixture();
        readonly Form window;

        public static readonly ResourceManager Text = new ResourceManager("SolarAnalysis.Properties.Resources", typeof(ExtComCall).Assembly);

        public HostFixture()
        {
            // The add-in's data folder (the weather files it caches) is new for each run.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "host-" + Guid.NewGuid().ToString("N")));
            string sample = Path.Combine(Path.GetDirectoryName(typeof(HostFixture).Assembly.Location), "sample.xml");
            var ready = new ManualResetEventSlim();
            Exception failure = null;
            Form created = null;
            var thread = new Thread(() =>
            {
                try
                {
                    created = new Form { Text = "Host" };
                    HostProgram.Start(sample, created);
                }
                catch (Exception e)
                {
                    failure = e;
                }
                ready.Set();
                if (failure == null)
                    Application.Run(created);
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            ready.Wait();
            if (failure != null)
                throw failure;
            window = created;
        }

        public UIApplication UIApplication => HostProgram.UIApplication;

        public Document Document => UIApplication.ActiveUIDocument.Document;

        public View3D View3D => Ui(() => new FilteredElementCollector(Document).OfClass(typeof(View3D)).Cast<View3D>().First());

        public void Ui(Action action) => window.Invoke(action);

        public T Ui<T>(Func<T> func) => (T)window.Invoke(func);

        public Form_Insolation Dialog => Ui(() => Form_Insolation.GetInstance());

        /// <summary>A control of the insolation dialog, by its name.</summary>
        public T Control<T>(string name) where T : System.Windows.Forms.Control =>
            Ui(() => (T)Form_Insolation.GetInstance().Controls.Find(name, true).Single());

        /// <summary>Waits, while the host runs, until the condition holds on the host's thread.</summary>
        public bool WaitFor(Func<bool> condition, int seconds = 120)
        {
            var watch = Stopwatch.StartNew();
            while (watch.Elapsed < TimeSpan.FromSeconds(seconds))
            {
                if (Ui(condition))
                    return true;
                Thread.Sleep(100);
            }
            return false;
        }

        /// <summary>Waits until the host has run every raised external event.</summary>
        public void Settle() => WaitFor(() => ExternalEvent.PendingCount == 0);

        /// <summary>The user clicks the add-in's ribbon button on the sample's 3D view.</summary>
        public Result OpenDialog()
        {
            Ui(() => UIApplication.ActiveUIDocument.ActiveView = View3D);
            Settle();
            Result result = Ui(() => HostProgram.RunRibbonCommand());
            Settle();
            return result;
        }

        /// <summary>Opens another model file in the host, written from the given elements.</summary>
        public Document OpenModel(string elements, string modelAttributes = "")
        {
            string path = Path.Combine(Path.GetTempPath(), "model-" + Guid.NewGuid().ToString("N") + ".xml");
            bool family = modelAttributes.Contains("family=\"true\"");
            File.WriteAllText(path, "<Model title=\"Other\" " + modelAttributes + ">" +
                (family ? "" : "<Site latitude=\"39.74\" longitude=\"-104.99\" timeZone=\"-7\" place=\"Denver, CO\" weatherStation=\"70002_2010\"/>") +
                elements + "<Mass id=\"2001\" name=\"Box\" x=\"0\" y=\"0\" z=\"0\" dx=\"20\" dy=\"20\" dz=\"20\"/></Model>");
            try
            {
                return Ui(() => UIApplication.Application.OpenDocumentFile(path));
            }
            finally
            {
                File.Delete(path);
            }
        }

        public void Dispose()
        {
            Ui(() => window.Close());
            climate.Dispose();
        }
    }

    [CollectionDefinition("Host")]
    public class HostCollection : ICollectionFixture<HostFixture> { }
}
