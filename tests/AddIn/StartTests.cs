/*
 * Checks the add-in's start-up wiring and its command. Start-up must add the ribbon panel and
 * button, register the updater and the four event handlers, and shutdown must remove them again.
 * Run on the sample's 3D view, the command opens the dialog with every mass face selected. Run on
 * a 2D view, template, perspective, family or wireframe view, it is cancelled with an
 * invalid-state task dialog.
 */
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using InsolationAnalysis;
using Xunit;
using HostProgram = Host.Program;

namespace Tests.AddIn
{
    [Collection("Host")]
    public class StartTests
    {
        readonly HostFixture host;

        public StartTests(HostFixture host)
        {
            this.host = host;
        }

        [Fact]
        public void OnStartupAddsTheAnalyzeButtonAndRegistersTheUpdaterAndHandlersWhichOnShutdownRemoves()
        {
            // The host loads exactly one add-in, and it is the ExtComCall application.
            var addIn = (ExtComCall)HostProgram.AddIns.Single();
            UIControlledApplication controlled = HostProgram.ControlledApplication;
            // The add-in's id with a fixed GUID; the asserts show the add-in's updater is
            // registered under this pair.
            var updater = new UpdaterId(controlled.ActiveAddInId, new System.Guid("C9D4A62E-87A9-4D88-B84F-6E1E5D066E69"));
            host.Ui(() =>
            {
                // Exactly one ribbon panel sits on the Analyze tab.
                RibbonPanel panel = host.UIApplication.RibbonPanels.Single(p => p.Tab == Tab.Analyze);
                Assert.Equal(HostFixture.Text.GetString("RibbonPanel"), panel.Name);
                var button = (PushButton)panel.Items.First();
                Assert.Equal(HostFixture.Text.GetString("RibbonButtonText"), button.ItemText);
                Assert.Equal("InsolationAnalysis.ExtComCall", button.ClassName);
                Assert.True(UpdaterRegistry.IsUpdaterRegistered(updater));
                // Four means the view-activated event and each of the three document events have a
                // subscriber.
                Assert.Equal(4, Handlers(controlled));

                // Shutdown is called directly, and must leave no updater and no subscribed
                // handler.
                addIn.OnShutdown(controlled);
                Assert.False(UpdaterRegistry.IsUpdaterRegistered(updater));
                Assert.Equal(0, Handlers(controlled));

                // Starting again restores the registration for later tests, and Single() shows no
                // second ribbon panel is added.
                addIn.OnStartup(controlled);
                Assert.True(UpdaterRegistry.IsUpdaterRegistered(updater));
                Assert.Single(host.UIApplication.RibbonPanels);
            });
        }

        static int Handlers(UIControlledApplication controlled)
        {
            const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            // Reads each event's private backing field, which is null only when nothing is
            // subscribed, so each event counts at most once whatever its number of subscribers.
            int count = typeof(UIControlledApplication).GetField("m_viewActivated", flags).GetValue(controlled) == null ? 0 : 1;
            foreach (string name in new[] { "DocumentChanged", "DocumentClosing", "DocumentClosed" })
                count += typeof(Autodesk.Revit.ApplicationServices.ControlledApplication).GetField(name, flags).GetValue(controlled.ControlledApplication) == null ? 0 : 1;
            return count;
        }

        [Fact]
        public void TheCommandOpensTheDialogWithTheMassFacesSelectedAndTheirArea()
        {
            // OpenDialog first makes the sample's 3D view active, then runs the ribbon command.
            Assert.Equal(Result.Succeeded, host.OpenDialog());

            Assert.True(host.Ui(() => host.Dialog.Visible));
            Assert.Equal(HostFixture.Text.GetString("SurfaceSelection_AllMassFaces"), host.Control<System.Windows.Forms.ComboBox>("selectionSet_comboBox").Text);
            // Tower 40 x 30 x 100 ft and block 60 x 40 x 30 ft: 27,200 ft2 of faces.
            Assert.Equal("2,527", host.Control<System.Windows.Forms.Label>("label_Results2").Text);
            Assert.StartsWith(HostFixture.Text.GetString("MetersSquared"), host.Control<System.Windows.Forms.Label>("label_CustomAreaSelected").Text);
        }

        /// <summary>
        /// Each row gives the active view's markup, extra model attributes and the resource key of
        /// the expected message; a template view gets the same message as a 2D view.
        /// </summary>
        [Theory]
        [InlineData("<View name=\"Level 1\" type=\"FloorPlan\" active=\"true\"/>", "", "ViewNotValid2DView")]
        [InlineData("<View3D name=\"T\" sun=\"MultiDay\" template=\"true\" active=\"true\"/>", "", "ViewNotValid2DView")]
        [InlineData("<View3D name=\"P\" sun=\"MultiDay\" perspective=\"true\" active=\"true\"/>", "", "ViewNotValidPerspectiveView")]
        [InlineData("<View3D name=\"F\" sun=\"MultiDay\" active=\"true\"/>", "family=\"true\"", "ViewNotValidFamilyEditor")]
        public void TheCommandRefusesAViewItCannotAnalyzeWithTheInvalidStateDialog(string view, string model, string message)
        {
            // Hides the dialog first, so the later Visible check shows the refused command did not
            // open it.
            host.Ui(() => host.Dialog.HideDialog());
            // The model is opened but not activated, so its active view is passed to the command
            // directly.
            Document doc = host.OpenModel(view, model);
            try
            {
                TaskDialog.Shown.Clear();
                Result result = host.Ui(() => RunCommand(doc.ActiveView));

                Assert.Equal(Result.Cancelled, result);
                TaskDialog shown = TaskDialog.Shown.Single();
                Assert.Equal(HostFixture.Text.GetString("InvalidState"), shown.Title);
                Assert.Equal(HostFixture.Text.GetString(message), shown.MainInstruction);
                Assert.False(host.Ui(() => host.Dialog.Visible));
            }
            finally
            {
                host.Ui(() => doc.Close(false));
            }
        }

        [Fact]
        public void TheCommandRefusesAWireframeView()
        {
            host.Ui(() => host.Dialog.HideDialog());
            Document doc = host.OpenModel("<View3D name=\"W\" sun=\"MultiDay\" visualStyle=\"Wireframe\" active=\"true\"/>");
            try
            {
                TaskDialog.Shown.Clear();
                Assert.Equal(Result.Cancelled, host.Ui(() => RunCommand(doc.ActiveView)));
                // Contains rather than Equal: the message only has to include the wireframe text.
                Assert.Contains(HostFixture.Text.GetString("VisualStyleWireframe"), TaskDialog.Shown.Single().MainInstruction);
            }
            finally
            {
                host.Ui(() => doc.Close(false));
            }
        }

        /// <summary>What the host does when the user clicks the button with this view active.</summary>
        Result RunCommand(View view)
        {
            string message = "";
            // Calls Execute as the host would on a click, with an empty message and an empty
            // element set.
            return new ExtComCall().Execute(new ExternalCommandData(host.UIApplication, view), ref message, new ElementSet());
        }
    }
}
