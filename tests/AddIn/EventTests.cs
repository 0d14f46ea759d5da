/*
 * Drives the insolation add-in through host events and checks how its dialog, per-view memory
 * models and analysis state respond to view switches, model edits, site and style changes, deleted
 * views and closed documents. Most tests open a throwaway model through OpenAndActivate, open the
 * dialog, often run Analyze, trigger one event, and close the model in a finally block. Every call
 * that touches the host or the dialog goes through host.Ui so it runs on the host's message-loop
 * thread. Settle then lets the external events raised by that change run before anything is
 * asserted.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.UI;
using InsolationAnalysis;
using Xunit;
using View = Autodesk.Revit.DB.View;

namespace Tests.AddIn
{
    /// <summary>The host's events while the add-in is loaded: view switches, model edits, closing documents.</summary>
    [Collection("Host")]
    public class EventTests
    {
        /// <summary>
        /// Two 3D views with different sun settings (a multi-day range and a single day), A being
        /// active, plus a floor plan for the 2D case; each view gets its own sun text and results.
        /// </summary>
        const string TwoViews =
            "<View3D name=\"A\" sun=\"MultiDay\" start=\"2010-01-01T14:00:00Z\" end=\"2010-12-31T22:00:00Z\" active=\"true\"/>" +
            "<View3D name=\"B\" sun=\"SingleDay\" start=\"2010-06-21T14:00:00Z\" end=\"2010-06-21T22:00:00Z\"/>" +
            "<View name=\"Plan\" type=\"FloorPlan\"/>";

        /// <summary>
        /// Shared with the other classes of the "Host" collection, so each test must leave the host
        /// with the sample model open.
        /// </summary>
        readonly HostFixture host;

        public EventTests(HostFixture host)
        {
            this.host = host;
        }

        /// <summary>
        /// The add-in's single model instance, so state left by one test is seen by the next.
        /// </summary>
        static InsolationAnalysisModel Model => InsolationAnalysisModel.GetInstance();

        /// <summary>The identifier the add-in keeps the document's state under.</summary>
        static string DocumentId(Document doc) =>
            (string)typeof(ExtComCall).Assembly.GetType("InsolationAnalysis.Persistence").GetMethod("ReadDocumentIdentifier").Invoke(null, new object[] { doc });

        [Fact]
        public void SwitchingViewsTheDialogFollowsEach3DViewAndIsDisabledOnA2DView()
        {
            Document doc = OpenAndActivate(TwoViews);
            try
            {
                host.OpenDialog();
                Analyze();
                // The sun text for A, kept so the return to A can show the per-view state was
                // restored and not rebuilt.
                string onA = host.Control<Label>("label_CustomSunSettings").Text;

                // B's sun settings differ from A's, so its text must differ, and B has not been
                // analyzed, so no results label shows.
                Activate(doc, "B");
                Assert.Equal("B", host.Ui(() => host.Dialog.ActiveView.Name));
                Assert.NotEqual(onA, host.Control<Label>("label_CustomSunSettings").Text);
                Assert.False(host.Ui(() => host.Control<Label>("label_Results1_Main").Visible));
                Assert.True(host.Ui(() => host.Control<Button>("button_SpecifySunPosition").Enabled));

                // A floor plan is not analyzable, so the dialog disables its controls but stays
                // open.
                Activate(doc, "Plan");
                Assert.False(host.Ui(() => host.Control<Button>("button_SpecifySunPosition").Enabled));
                Assert.False(host.Ui(() => host.Control<ComboBox>("comboBox_Style").Enabled));

                Activate(doc, "A");
                Assert.True(host.Ui(() => host.Control<Button>("button_SpecifySunPosition").Enabled));
                Assert.Equal(onA, host.Control<Label>("label_CustomSunSettings").Text);
                Assert.True(host.Ui(() => host.Control<Label>("label_Results1_Main").Visible));
            }
            finally
            {
                // Closes without saving so the temporary model is gone even when an assertion
                // fails, leaving the sample document active again.
                host.Ui(() => doc.Close(false));
            }
        }

        [Fact]
        public void SwitchingViewsWhilePickingFacesShowsTheSelectionErrorAndEndsThePick()
        {
            Document doc = OpenAndActivate(TwoViews);
            try
            {
                host.OpenDialog();
                View a = View(doc, "A");
                // Clears the record of shown task dialogs so Single() below sees only the dialog
                // raised by the switch.
                TaskDialog.Shown.Clear();
                // What the surface selection does while the user picks faces.
                host.Ui(() =>
                {
                    // Both flags are set in one host-thread call, so no queued event can run
                    // between them and see a half-set state.
                    host.Dialog.SelectionMode = true;
                    Model.UIMemoryModelMgr.GetMemoryModelForView(a).IsInSelectFacesMode = true;
                });

                Activate(doc, "B");

                TaskDialog shown = TaskDialog.Shown.Single();
                Assert.Equal(HostFixture.Text.GetString("SelectionError"), shown.Title);
                Assert.Equal(HostFixture.Text.GetString("SelectionErrorMessage"), shown.MainInstruction);
                // The pick is ended on A's memory model, the view that was left.
                Assert.False(host.Ui(() => Model.UIMemoryModelMgr.GetMemoryModelForView(a).IsInSelectFacesMode));
            }
            finally
            {
                // Resets the dialog's flag before closing, in case an assertion left it set.
                host.Ui(() => host.Dialog.SelectionMode = false);
                host.Ui(() => doc.Close(false));
            }
        }

        [Fact]
        public void MovingAMassClearsTheResultsAndMarksTheShadingStale()
        {
            Document doc = OpenAndActivate(TwoViews);
            try
            {
                host.OpenDialog();
                Analyze();
                // Id 2001 is the Box mass that OpenAndActivate writes into every model.
                Element box = host.Ui(() => doc.GetElement(new ElementId(2001)));
                string docId = host.Ui(() => DocumentId(doc));
                // Straight after a completed analysis the shading is not yet stale, so the later
                // true value comes from the edit.
                Assert.False(host.Ui(() => Model.GetShadingMaskChangedSinceAnalysis(docId)));

                // Raises the box from 20 to 40 high inside one transaction; the commit raises the
                // document-changed handling.
                Edit(doc, () => box.SetBox(new XYZ(0, 0, 0), new XYZ(20, 20, 40)));

                Assert.True(host.Ui(() => Model.GetShadingMaskChangedSinceAnalysis(docId)));
                // An empty primitive list on A's spatial field manager means the drawn results
                // were removed from the view.
                Assert.Empty(host.Ui(() => SpatialFieldManager.GetSpatialFieldManager(View(doc, "A")).Primitives));
                Assert.False(host.Ui(() => host.Control<Label>("label_Results1_Main").Visible));
            }
            finally
            {
                host.Ui(() => doc.Close(false));
            }
        }

        [Fact]
        public void ChangingTheSunSettingsUpdatesTheSunTextAndClearsTheResults()
        {
            Document doc = OpenAndActivate(TwoViews);
            try
            {
                host.OpenDialog();
                Analyze();
                SunAndShadowSettings sun = View(doc, "A").SunAndShadowSettings;
                string before = host.Control<Label>("label_CustomSunSettings").Text;

                // Moves only the start time, which is enough for the sun text to be rebuilt and
                // the stale results cleared.
                Edit(doc, () => sun.StartDateAndTime = new DateTime(2010, 6, 1, 14, 0, 0, DateTimeKind.Utc));

                Assert.NotEqual(before, host.Control<Label>("label_CustomSunSettings").Text);
                Assert.Empty(host.Ui(() => SpatialFieldManager.GetSpatialFieldManager(View(doc, "A")).Primitives));
            }
            finally
            {
                host.Ui(() => doc.Close(false));
            }
        }

        [Fact]
        public void ChangingTheSiteLocationReloadsTheWeather()
        {
            // Works on the sample document, not on a temporary model.
            host.OpenDialog();
            Document doc = host.Document;
            // The cached weather file for the station set below, under the add-in data folder that
            // the fixture makes new for each run.
            string boston = Path.Combine(host.UIApplication.Application.CurrentUsersAddinsDataFolderPath, "SolarAnalysis", "MRA", "70001_2010.mra");
            // Deleting it first means the later File.Exists proves the site change fetched the
            // file again from the local climate server.
            File.Delete(boston);

            // Degrees are given here and converted in SetSite.
            Edit(doc, () => SetSite(doc, 42.36, -71.06, "70001_2010"));
            try
            {
                Assert.True(File.Exists(boston));
            }
            finally
            {
                // Restores the Denver coordinates and station that the tests' model files use, so
                // later tests see the usual site.
                Edit(doc, () => SetSite(doc, 39.74, -104.99, "70002_2010"));
            }
        }

        static void SetSite(Document doc, double latitude, double longitude, string station)
        {
            // SiteLocation holds radians: 42.36° × π / 180 ≈ 0.7393.
            doc.SiteLocation.Latitude = latitude * Math.PI / 180;
            doc.SiteLocation.Longitude = longitude * Math.PI / 180;
            doc.SiteLocation.WeatherStationName = station;
        }

        [Fact]
        public void ChangingTheDisplayStyleUpdatesTheStyleList()
        {
            host.OpenDialog();
            Document doc = host.Document;
            View3D view = host.View3D;
            // Kept so the view can be given its original style back in the finally block.
            ElementId style = host.Ui(() => view.AnalysisDisplayStyleId);

            Edit(doc, () =>
            {
                // A new style with default settings, assigned to the view in the same transaction
                // so one commit reports both.
                var added = AnalysisDisplayStyle.CreateAnalysisDisplayStyle(doc, "Mine", new AnalysisDisplayColoredSurfaceSettings(),
                    new AnalysisDisplayColorSettings(), new AnalysisDisplayLegendSettings());
                view.AnalysisDisplayStyleId = added.Id;
            });
            try
            {
                ComboBox combo = host.Control<ComboBox>("comboBox_Style");
                Assert.Contains("Mine", host.Ui(() => combo.Items.Cast<object>().Select(i => i.ToString()).ToList()));
                // The combo box must select the new style as well as list it.
                Assert.Equal("Mine", host.Ui(() => combo.Text));
            }
            finally
            {
                Edit(doc, () =>
                {
                    // The view gets its old style back before "Mine" is deleted, in the same
                    // transaction, so the view does not point at the style being deleted.
                    view.AnalysisDisplayStyleId = style;
                    doc.Delete(new FilteredElementCollector(doc).OfClass(typeof(AnalysisDisplayStyle)).First(s => s.Name == "Mine").Id);
                });
            }
        }

        [Fact]
        public void DeletingTheViewOfARunningAnalysisStopsIt()
        {
            Document doc = OpenAndActivate(TwoViews);
            try
            {
                host.OpenDialog();
                AnalysisPackage package = StartAnalysis();
                // All steps run in one host-thread call, so nothing else the host has queued can
                // run and the analysis is still in progress when A is deleted.
                host.Ui(() =>
                {
                    // Makes B active so that A is not the active view when it is deleted; settle
                    // is false because Settle would wait for events that only this busy thread
                    // could run.
                    Activate(doc, "B", settle: false);
                    using (var t = new Transaction(doc, "Delete"))
                    {
                        t.Start();
                        doc.Delete(View(doc, "A").Id);
                        t.Commit();
                    }
                    // Checked before this call returns, so the stop happened during the commit
                    // itself and not in a later event.
                    Assert.Equal(EnumAnalysisStatus.Stopped, package.CalculationStatus);
                });
            }
            finally
            {
                host.Ui(() => doc.Close(false));
            }
        }

        [Fact]
        public void ClosingADocumentStopsItsAnalysisClearsItsCachesAndReturnsToTheOpenDocument()
        {
            // There is no try/finally here because the test closes the document itself.
            Document doc = OpenAndActivate(TwoViews);
            host.OpenDialog();
            string docId = host.Ui(() => DocumentId(doc));
            string viewId = host.Ui(() => View(doc, "A").UniqueId);
            AnalysisPackage package = StartAnalysis();

            host.Ui(() =>
            {
                // The checks run in the same host-thread call as Close, so they show the state the
                // closing handlers left before any queued event ran.
                doc.Close(false);
                Assert.Equal(EnumAnalysisStatus.Stopped, package.CalculationStatus);
                Assert.Null(Model.AnalysisPackage);
                Assert.False(Model.IsDocumentAnalyzed(docId));
                Assert.False(Model.UIMemoryModelMgr.View_UIMemoryModel_Dict.ContainsKey(viewId));
            });
            // Lets the events raised by the close run; only after that does the dialog move to the
            // sample's 3D view.
            host.Settle();

            Assert.True(host.Ui(() => host.Dialog.Visible));
            Assert.Equal(host.Ui(() => host.View3D.UniqueId), host.Ui(() => host.Dialog.ActiveView.UniqueId));
        }

        [Fact]
        public void ClosingTheLastDocumentHidesTheDialog()
        {
            host.OpenDialog();
            string sample = Path.Combine(Path.GetDirectoryName(typeof(HostFixture).Assembly.Location), "sample.xml");

            // Closes the sample, the only document open, so nothing is left for the dialog to
            // show.
            host.Ui(() => host.Document.Close(false));
            try
            {
                Assert.False(host.Ui(() => host.Dialog.Visible));
            }
            finally
            {
                // Reopens the sample so that later tests again find host.Document and its 3D view.
                host.Ui(() => host.UIApplication.OpenAndActivateDocument(sample));
                host.Settle();
            }
        }

        /// <summary>Opens a model file written from the elements and makes it the active document.</summary>
        Document OpenAndActivate(string elements)
        {
            // A new name for each call, so models opened one after another never share a file.
            string path = Path.Combine(Path.GetTempPath(), "events-" + Guid.NewGuid().ToString("N") + ".xml");
            // Each model has a Denver site and the Box mass with id 2001, 20 × 20 × 20, around the
            // given view elements.
            File.WriteAllText(path, "<Model title=\"Events\"><Site latitude=\"39.74\" longitude=\"-104.99\" timeZone=\"-7\" place=\"Denver, CO\" weatherStation=\"70002_2010\"/>" +
                elements + "<Mass id=\"2001\" name=\"Box\" x=\"0\" y=\"0\" z=\"0\" dx=\"20\" dy=\"20\" dz=\"20\"/></Model>");
            try
            {
                Document doc = host.Ui(() => host.UIApplication.OpenAndActivateDocument(path).Document);
                host.Settle();
                return doc;
            }
            finally
            {
                // The file is removed once it is opened, or once opening has failed.
                File.Delete(path);
            }
        }

        /// <summary>
        /// Single() throws when no view, or more than one view, has the name.
        /// </summary>
        View View(Document doc, string name) => host.Ui(() => new FilteredElementCollector(doc).OfClass(typeof(View)).Cast<View>().Single(v => v.Name == name));

        /// <summary>The user activates the view of the active document.</summary>
        void Activate(Document doc, string name, bool settle = true)
        {
            View view = View(doc, name);
            // Setting the active view is what raises the add-in's view-activated handling.
            host.Ui(() => host.UIApplication.ActiveUIDocument.ActiveView = view);
            if (settle)
                host.Settle();
        }

        /// <summary>A change the user makes to the model: one transaction.</summary>
        void Edit(Document doc, Action change)
        {
            // The change and the commit run on the host thread, and Settle waits for the events
            // the commit raised.
            host.Ui(() =>
            {
                using (var t = new Transaction(doc, "Edit"))
                {
                    t.Start();
                    change();
                    t.Commit();
                }
            });
            host.Settle();
        }

        /// <summary>The user clicks Analyze and the results come.</summary>
        void Analyze()
        {
            // Clicks Analyze and then waits up to 30 seconds for a completed package with at least
            // one primitive drawn on the dialog's active view.
            host.Ui(() => host.Control<Button>("button_Analyze").PerformClick());
            // The failure message argument is built after WaitFor returns, so it shows status,
            // view, primitive count and shown dialogs at the moment the wait ended.
            Assert.True(host.WaitFor(() => Model.AnalysisPackage?.CalculationStatus == EnumAnalysisStatus.Completed
                && SpatialFieldManager.GetSpatialFieldManager(host.Dialog.ActiveView)?.Primitives.Count > 0, 30),
                host.Ui(() => "status " + Model.AnalysisPackage?.CalculationStatus + ", view " + host.Dialog.ActiveView?.Name + ", primitives "
                    + SpatialFieldManager.GetSpatialFieldManager(host.Dialog.ActiveView)?.Primitives.Count + ", dialogs " + string.Join("|", TaskDialog.Shown.Select(t => t.MainInstruction))));
            // Runs the events left pending after completion, so the dialog's labels are final.
            host.Settle();
        }

        /// <summary>The user clicks Analyze; the host runs the raised events until the calculation is under way. The
        /// workers' end is handed to the host's thread, so the analysis stays running until the caller lets it go.</summary>
        AnalysisPackage StartAnalysis() => host.Ui(() =>
        {
            host.Control<Button>("button_Analyze").PerformClick();
            // Runs pending external events up to ten times, stopping once the package reports
            // InProgress.
            for (int i = 0; i < 10 && Model.AnalysisPackage?.CalculationStatus != EnumAnalysisStatus.InProgress; i++)
                ExternalEvent.RunPending(host.UIApplication);
            Assert.Equal(EnumAnalysisStatus.InProgress, Model.AnalysisPackage.CalculationStatus);
            return Model.AnalysisPackage;
        });
    }
}
