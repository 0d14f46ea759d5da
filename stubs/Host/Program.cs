// Stand-in for the host program: not the host, only its part in starting an add-in. It opens the
// model file given on the command line, loads the add-ins named by the manifests (*.addin) beside it,
// calls their OnStartup, runs the command of the ribbon button they added on the model's active view,
// and runs the WinForms loop in which raised external events are run. Its window has a button for each
// ribbon push button and a drop-down of the document's views that switches the active view. Closing
// the host's window closes the document and calls OnShutdown.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using WinForms = System.Windows.Forms;

namespace Host
{
    public static class Program
    {
        public static UIApplication UIApplication { get; private set; }
        public static UIControlledApplication ControlledApplication { get; private set; }
        public static List<IExternalApplication> AddIns { get; } = new List<IExternalApplication>();

        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: Host.exe <model file>");
                return 2;
            }
            var window = new WinForms.Form { Text = "Host", Width = 480, Height = 120 };
            window.Shown += (s, e) =>
            {
                Console.WriteLine("[host] command: " + RunRibbonCommand());
            };
            window.FormClosed += (s, e) => Shutdown();
            Start(args[0], window);
            // The ribbon's push buttons, and the active document's views to switch to.
            var bar = new WinForms.FlowLayoutPanel { Dock = WinForms.DockStyle.Fill };
            window.Controls.Add(bar);
            foreach (PushButton button in UIApplication.RibbonPanels.SelectMany(p => p.Items).OfType<PushButton>())
            {
                var push = new WinForms.Button { Text = button.ItemText, AutoSize = true };
                push.Click += (s, e) => Console.WriteLine("[host] command: " + RunRibbonCommand(button));
                bar.Controls.Add(push);
            }
            UIDocument uiDoc = UIApplication.ActiveUIDocument;
            var views = new WinForms.ComboBox { DropDownStyle = WinForms.ComboBoxStyle.DropDownList, DisplayMember = "Name", Width = 200 };
            views.Items.AddRange(uiDoc.Document.Elements.OfType<View>().Where(v => !v.IsTemplate).ToArray());
            views.SelectedItem = uiDoc.ActiveView;
            views.SelectionChangeCommitted += (s, e) => uiDoc.ActiveView = (View)views.SelectedItem;
            bar.Controls.Add(views);
            WinForms.Application.Run(window);
            return 0;
        }

        /// <summary>
        /// Starts the host on its main window: loads the add-ins and calls OnStartup, opens the model
        /// file as the active document, and runs the raised external events whenever the window's
        /// message loop is idle.
        /// </summary>
        public static void Start(string modelFile, WinForms.Form mainWindow)
        {
            UIApplication = new UIApplication(new Autodesk.Revit.ApplicationServices.Application());
            UIApplication.MainWindowHandle = mainWindow.Handle;
            ControlledApplication = new UIControlledApplication(UIApplication);
            string folder = Path.GetDirectoryName(typeof(Program).Assembly.Location);
            foreach (string manifest in Directory.GetFiles(folder, "*.addin"))
            {
                foreach (XElement addIn in XDocument.Load(manifest).Root.Elements("AddIn").Where(a => (string)a.Attribute("Type") == "Application"))
                {
                    var assembly = Assembly.LoadFrom(Path.Combine(folder, (string)addIn.Element("Assembly")));
                    var app = (IExternalApplication)Activator.CreateInstance(assembly.GetType((string)addIn.Element("FullClassName"), true));
                    Console.WriteLine("[host] " + (string)addIn.Element("Name") + " OnStartup: " + app.OnStartup(ControlledApplication));
                    AddIns.Add(app);
                }
            }
            UIApplication.OpenAndActivateDocument(modelFile);
            mainWindow.Text = "Host - " + UIApplication.ActiveUIDocument.Document.Title;
            var idle = new WinForms.Timer { Interval = 100, Enabled = true };
            idle.Tick += (s, e) => ExternalEvent.RunPending(UIApplication);
        }

        /// <summary>
        /// What a click on an add-in's ribbon button (by default the first) does: runs its command on the active view.
        /// </summary>
        public static Result RunRibbonCommand(PushButton button = null)
        {
            button = button ?? UIApplication.RibbonPanels.SelectMany(p => p.Items).OfType<PushButton>().First();
            var command = (IExternalCommand)Activator.CreateInstance(Assembly.LoadFrom(button.AssemblyName).GetType(button.ClassName, true));
            string message = "";
            return command.Execute(new ExternalCommandData(UIApplication, UIApplication.ActiveUIDocument.ActiveView), ref message, new ElementSet());
        }

        /// <summary>
        /// Closes the documents and calls OnShutdown of every add-in.
        /// </summary>
        public static void Shutdown()
        {
            foreach (Document doc in UIApplication.Application.Documents.Cast<Document>().ToList())
                doc.Close(false);
            foreach (IExternalApplication app in AddIns)
                app.OnShutdown(ControlledApplication);
            AddIns.Clear();
        }
    }
}
