/*
 * Drives the solar analysis add-in end to end against a sample document held by a shared host
 * fixture, and checks what an analysis leaves behind: spatial field primitives on the 3D view,
 * result labels, the analysis package's status and the task dialogs shown. Each test clicks dialog
 * controls or edits the document through the fixture, waits for raised external events and the
 * calculation to finish, and compares stored values or label text with values it derives itself.
 * Tests that change the station, sun settings, mass visibility or the tower's position undo that
 * in a finally block, because every test in the Host collection shares the fixture and its
 * document.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Ecotect.EcotectAPI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.UI;
using InsolationAnalysis;
using Xunit;
using View = Autodesk.Revit.DB.View;

namespace Tests.AddIn
{
    /// <summary>
    /// xUnit runs the classes of one collection one after another and gives them a single fixture
    /// instance, so state left in the document carries into later tests.
    /// </summary>
    [Collection("Host")]
    public class AnalysisTests
    {
        /// <summary>
        /// Gives the sample document, its 3D view, the add-in dialog's controls and the helpers
        /// that wait for the host.
        /// </summary>
        readonly HostFixture host;

        public AnalysisTests(HostFixture host)
        {
            this.host = host;
        }

        /// <summary>The dialog on the sample's 3D view, set to the analysis type, all mass faces.</summary>
        void OpenDialog(EAnalysisType type)
        {
            // The command must succeed before its controls exist; SelectedIndex is set from the
            // enum value, so this relies on the combo box items being in EAnalysisType order.
            Assert.Equal(Result.Succeeded, host.OpenDialog());
            host.Ui(() => host.Control<ComboBox>("comboBox_AnalysisType").SelectedIndex = (int)type);
            host.Settle();
            // The selection set is chosen by its localized resource text, so the test follows
            // whatever language the add-in's resources are in.
            host.Ui(() => host.Control<ComboBox>("selectionSet_comboBox").Text = HostFixture.Text.GetString("SurfaceSelection_AllMassFaces"));
            host.Settle();
        }

        /// <summary>The user clicks Analyze and waits until the results are shown.</summary>
        void Analyze()
        {
            host.Ui(() => host.Control<Button>("button_Analyze").PerformClick());
            // Finished only when no external event is pending, the current package reports
            // Completed and the view has at least one primitive; when there is no manager, the
            // null-conditional count compares as false. The test fails if the condition does not
            // hold within the limit of 60.
            Assert.True(host.WaitFor(() =>
            {
                // Read again on each poll because a new analysis puts a new package in the model.
                AnalysisPackage package = InsolationAnalysisModel.GetInstance().AnalysisPackage;
                return ExternalEvent.PendingCount == 0 && package != null && package.CalculationStatus == EnumAnalysisStatus.Completed
                    && SpatialFieldManager.GetSpatialFieldManager(host.View3D)?.Primitives.Count > 0;
            }, 60));
            host.Settle();
        }

        /// <summary>The first stored measurement of every point of the element's face.</summary>
        List<double> Stored(long elementId, int faceIndex) => host.Ui(() =>
            SpatialFieldManager.GetSpatialFieldManager(host.View3D).Primitives.Values
                .Where(p => p.Reference.ElementId.Value == elementId && p.Reference.FaceIndex == faceIndex)
                .SelectMany(p => p.Results.Values.Last().Values).Select(v => v.Values[0]).ToList());

        /// <summary>
        /// NumberStyles.Number accepts the current culture's group separator, as in "2,527", but no
        /// currency or percent sign; callers strip '$' and '%' first.
        /// </summary>
        static double Number(string text) => double.Parse(text, NumberStyles.Number, CultureInfo.CurrentCulture);

        /// <summary>
        /// Moves element 1001 by dy along Y while keeping its 40 x 30 x 100 box; dy = 0 puts it at
        /// Y -60..-30, which the other tests expect.
        /// </summary>
        void MoveTower(double dy) => host.Ui(() =>
        {
            Element tower = host.Document.GetElement(new ElementId(1001));
            // Revit refuses model changes outside a started transaction; the commit makes the new
            // position the geometry the next analysis reads.
            using (var transaction = new Transaction(host.Document, "Move"))
            {
                transaction.Start();
                ((FamilyInstance)tower).SetBox(new XYZ(0, -60 + dy, 0), new XYZ(40, -30 + dy, 100));
                transaction.Commit();
            }
        });

        [Fact]
        public void InsolationResultsAreStoredForEveryFaceSummarisedAndLowerWhereTheOtherMassShades()
        {
            OpenDialog(EAnalysisType.Insolation);
            Analyze();

            // Two masses of six faces each give the twelve primitives.
            var primitives = host.Ui(() => SpatialFieldManager.GetSpatialFieldManager(host.View3D).Primitives.Values.ToList());
            Assert.Equal(12, primitives.Count);
            // A primitive alone is not enough: its latest result set must hold values.
            Assert.All(primitives, p => Assert.NotEmpty(p.Results.Values.Last().Values));
            // Cumulative Wh/m2 per point; the summary gives their mean in kWh/m2 and that mean times
            // the 27,200 ft2 of faces in kWh.
            double mean = primitives.SelectMany(p => p.Results.Values.Last().Values).Average(v => v.Values[0]) / 1000;
            // Precision 0 rounds both sides to whole units, so a label that shows a rounded value
            // still matches.
            Assert.Equal(mean, Number(host.Control<Label>("label_Results1_SubText").Text), 0);
            Assert.Equal("kWh/m²", host.Control<Label>("label_Results1_SubTextSupplemental").Text);
            // Ft2ToM2 turns the face area into m2, so kWh/m2 times m2 gives the kWh that the main
            // label shows.
            Assert.Equal(mean * 27200 * DisplayEnumUtility.Ft2ToM2, Number(host.Control<Label>("label_Results1_Main").Text), 0);
            // 2,527 is the same area in m2: 27,200 × 0.09290304 = 2,526.96, rounded and shown with
            // a group separator.
            Assert.Equal("2,527", host.Control<Label>("label_Results2").Text);

            // The block's south face, in the tower's shadow, and then with the tower moved away.
            double shaded = Stored(1002, 2).Average();
            try
            {
                // A dy of -1000 moves the tower 1000 ft along -Y, away from the block.
                MoveTower(-1000);
                Analyze();
                // Without the tower the same face must receive more than 1.25 times its shaded
                // mean, that is, shaded must be at least 20% below it.
                Assert.True(shaded < Stored(1002, 2).Average() * 0.8);
            }
            finally
            {
                // Putting the tower back in finally keeps the shared sample intact even when an
                // assertion above fails.
                MoveTower(0);
                host.Settle();
            }
        }

        [Fact]
        public void PVAnalysisFillsEnergySavingsAndPaybackFromTheResultsAndTheStudySettings()
        {
            OpenDialog(EAnalysisType.PVEnergyProduction);
            Analyze();

            double energy = Number(host.Control<Label>("label_Results1_Main").Text);
            Assert.True(energy > 0);
            Assert.Equal(HostFixture.Text.GetString("UnitsKWH") + HostFixture.Text.GetString("PerYear"), host.Control<Label>("label_Results1_MainSupplemental").Text);
            // The energy cost and the building's energy use of the study settings.
            CalculationSetting study = host.Ui(() => InsolationAnalysisModel.GetInstance().UIMemoryModelMgr.GetMemoryModelForView(host.View3D).CalcSetting);
            string savings = host.Control<Label>("label_Results1_SubText").Text;
            Assert.EndsWith(" savings per year", savings);
            // The savings text starts with a dollar amount, e.g. "$123.45 savings per year";
            // without the '$' it must equal energy × EnergyCost within 1.
            Assert.InRange(Number(savings.Split(' ')[0].TrimStart('$')), energy * study.EnergyCost - 1, energy * study.EnergyCost + 1);
            Assert.Equal(HostFixture.Text.GetString("BuildingEnergyOffsetLabel"), host.Control<Label>("label_Title2").Text);
            // The study gives either a total, or an amount per unit area that is multiplied by the
            // building area.
            double building = study.BuildingEnergySelection == EBuildingEnergy.TOTALENERGY ? study.BuildingEnergy : study.BuildingEnergy * study.BuildingArea;
            // With no building energy there is no offset to check; the area label ends with the PV
            // panel area text instead.
            if (building > 0)
            {
                // The offset is energy / building × 100, within one percentage point.
                Assert.InRange(Number(host.Control<Label>("label_Results2").Text.TrimEnd('%')), energy / building * 100 - 1, energy / building * 100 + 1);
                Assert.Equal(string.Format(HostFixture.Text.GetString("EnergyOffsetLabel"), building, HostFixture.Text.GetString("KiloWattsPerYearLabel")), host.Control<Label>("label_CustomAreaSelected").Text);
            }
            else
                Assert.EndsWith(HostFixture.Text.GetString("PVPanelAreaLabel"), host.Control<Label>("label_CustomAreaSelected").Text);
            string payback = HostFixture.Text.GetString("YearsToPaybackSystemCostsLabel");
            // The localized format becomes a pattern by replacing its {0:N1} placeholder with
            // digits and dots, anchored at both ends.
            Assert.Matches("^" + payback.Replace("{0:N1}", "[0-9.]+") + "$", host.Control<Label>("label_CustomSunSettings").Text);
            // A PV analysis stores three measurements per point; Stored reads only the first.
            Assert.Equal(3, host.Ui(() => SpatialFieldManager.GetSpatialFieldManager(host.View3D).NumberOfMeasurements));
        }

        [Fact]
        public void AnalyzeViewAnalysesAViewWithoutTheDialogAndIsValidViewForAnalysisTellsWhichViewsCan()
        {
            // Hiding the dialog leaves AnalyzeView as the only way this test starts an analysis.
            host.Ui(() => host.Dialog.HideDialog());
            View plan = host.Ui(() => new FilteredElementCollector(host.Document).OfClass(typeof(View)).Cast<View>().Single(v => v.Name == "Level 1"));
            Assert.True(host.Ui(() => ExtComCall.IsValidViewForAnalysis(host.View3D)));
            Assert.False(host.Ui(() => ExtComCall.IsValidViewForAnalysis(plan)));
            // Clearing first means the twelve primitives counted below come from this analysis and
            // not from an earlier test.
            host.Ui(() => SpatialFieldManager.GetSpatialFieldManager(host.View3D)?.Clear());

            var settings = new SolarAnalysisSettings(EAnalysisType.Insolation, ESurfaceSelection.Mass);
            // Success is returned while results still arrive later, hence the wait for all twelve
            // primitives.
            Assert.Equal(SolarAnalysisCalculationStatus.Success, host.Ui(() => ExtComCall.AnalyzeView(host.Document, host.View3D, settings)));
            Assert.True(host.WaitFor(() => SpatialFieldManager.GetSpatialFieldManager(host.View3D)?.Primitives.Count == 12));
        }

        [Fact]
        public void AnUnreachableClimateServerGivesTheWeatherDataErrorAndUnavailableWeatherData()
        {
            Assert.Equal(Result.Succeeded, host.OpenDialog());
            // The original server URL and station are kept so that finally can restore them.
            string url = Environment.GetEnvironmentVariable("CLIMATE_SERVER_URL");
            SiteLocation site = host.Document.SiteLocation;
            string station = site.WeatherStationName;
            try
            {
                // FreePort gives a local port for which no server is started, so requests to the
                // climate server fail.
                Environment.SetEnvironmentVariable("CLIMATE_SERVER_URL", "http://127.0.0.1:" + ClimateServerFixture.FreePort() + "/v2/ThorService.svc");
                // Cleared so the check below sees only dialogs raised after the station change.
                TaskDialog.Shown.Clear();
                // The project moves to a place whose weather station the climate server must find.
                SetStation(site, "Boston");
                host.Settle();
                Assert.Contains(TaskDialog.Shown, d => d.MainInstruction == HostFixture.Text.GetString("GetWeatherDataError"));

                host.Ui(() => host.Dialog.HideDialog());
                var settings = new SolarAnalysisSettings(EAnalysisType.Insolation, ESurfaceSelection.Mass);
                // With the weather missing, AnalyzeView reports UnavailableWeatherData rather than
                // Success.
                Assert.Equal(SolarAnalysisCalculationStatus.UnavailableWeatherData, host.Ui(() => ExtComCall.AnalyzeView(host.Document, host.View3D, settings)));
            }
            finally
            {
                Environment.SetEnvironmentVariable("CLIMATE_SERVER_URL", url);
                SetStation(site, station);
            }
        }

        [Fact]
        public void ASiteWithoutAStationIdAnalysesAgainWithTheNearestStation()
        {
            OpenDialog(EAnalysisType.Insolation);
            SiteLocation site = host.Document.SiteLocation;
            string station = site.WeatherStationName;
            try
            {
                // After the station changes to Denver, both the first analysis and the one started
                // by picking must finish.
                SetStation(site, "Denver");
                host.Settle();
                Analyze();
                // Dialogs from the first analysis are dropped so that the empty check concerns
                // only the pick.
                TaskDialog.Shown.Clear();
                // Picking the block analyses it.
                host.Ui(() => host.Control<Button>("button_SurfaceSelection").PerformClick());
                Assert.True(host.WaitFor(() => InsolationAnalysisModel.GetInstance().AnalysisPackage?.CalculationStatus == EnumAnalysisStatus.Completed, 60));
                host.Settle();
                Assert.Empty(TaskDialog.Shown);
                // A positive result shows that the pick was analysed with weather data.
                Assert.True(Number(host.Ui(() => host.Control<Label>("label_Results1_Main").Text)) > 0);
            }
            finally
            {
                SetStation(site, station);
            }
        }

        /// <summary>
        /// CommandLink1 aborts the running analysis, which ends Stopped; CommandLink2 lets it go on
        /// to Completed.
        /// </summary>
        [Theory]
        [InlineData(TaskDialogResult.CommandLink1, EnumAnalysisStatus.Stopped)]
        [InlineData(TaskDialogResult.CommandLink2, EnumAnalysisStatus.Completed)]
        public void AnalyzeWhileAnAnalysisRunsAsksWhetherToAbortItOrGoOn(TaskDialogResult answer, EnumAnalysisStatus end)
        {
            OpenDialog(EAnalysisType.Insolation);
            // The shading changed, so the next analysis computes everything again.
            MoveTower(0);
            host.Settle();
            // Everything up to the second click stays inside one Ui call, running pending events
            // by hand, so the second click comes while the first analysis is still InProgress.
            AnalysisPackage running = host.Ui(() =>
            {
                var model = InsolationAnalysisModel.GetInstance();
                AnalysisPackage before = model.AnalysisPackage;
                host.Control<Button>("button_Analyze").PerformClick();
                // The host runs the raised events as soon as it is idle.
                while (model.AnalysisPackage == before || model.AnalysisPackage.CalculationStatus != EnumAnalysisStatus.InProgress)
                    Assert.True(ExternalEvent.RunPending(host.UIApplication) > 0);
                // The queued answer is taken by the abort question that the second click raises.
                TaskDialog.Shown.Clear();
                TaskDialog.QueueAnswer(answer);
                host.Control<Button>("button_Analyze").PerformClick();
                // Runs what the second click raised, which shows the question and applies the
                // answer.
                ExternalEvent.RunPending(host.UIApplication);
                return model.AnalysisPackage;
            });

            // The abort question must be the only dialog shown.
            Assert.Equal(HostFixture.Text.GetString("AbortCalc"), TaskDialog.Shown.Single().Title);
            Assert.True(host.WaitFor(() => running.CalculationStatus == end && ExternalEvent.PendingCount == 0, 60));
            host.Settle();
            // Results are stored only when the running analysis was allowed to complete.
            Assert.Equal(end == EnumAnalysisStatus.Completed, host.Ui(() => SpatialFieldManager.GetSpatialFieldManager(host.View3D).Primitives.Values.Any(p => p.Results.Count > 0)));
        }

        [Fact]
        public void AnalyzeWithNoFacesSelectedAsksForTheSelectionFirstAndThenAnalyses()
        {
            // The mass category whose visibility in the 3D view the test turns off and back on.
            Category mass = host.Document.Settings.Categories.get_Item(BuiltInCategory.OST_Mass);
            try
            {
                // Masses hidden in the view: the dialog opens with no faces selected.
                host.Ui(() => host.Dialog.HideDialog());
                // Hidden before the dialog opens, so it opens with no faces selected.
                SetMassesHidden(mass, true);
                OpenDialog(EAnalysisType.Insolation);
                // No faces selected, so the area label reads 0.
                Assert.Equal("0", host.Control<Label>("label_Results2").Text);
                TaskDialog.Shown.Clear();
                // The first command link answers the hidden-masses question by going on to pick
                // faces.
                TaskDialog.QueueAnswer(TaskDialogResult.CommandLink1);

                Analyze();

                Assert.Equal(HostFixture.Text.GetString("MassSurfacesNotVisible"), TaskDialog.Shown.First().MainInstruction);
                // The sample's pick: the block, whose six faces are analysed.
                var analysed = host.Ui(() => SpatialFieldManager.GetSpatialFieldManager(host.View3D).Primitives.Values.Where(p => p.Results.Count > 0).ToList());
                Assert.Equal(6, analysed.Count);
                // Only the picked block's faces carry results; the tower's primitives stay empty.
                Assert.All(analysed, p => Assert.Equal(1002, p.Reference.ElementId.Value));
            }
            finally
            {
                // Shows the masses again for later tests whatever happened above.
                SetMassesHidden(mass, false);
            }
        }

        [Fact]
        public void ALightingStudyInTheViewStopsTheAnalysisWithTheInvalidSunSettingsDialog()
        {
            OpenDialog(EAnalysisType.Insolation);
            SunAndShadowSettings sun = host.View3D.SunAndShadowSettings;
            try
            {
                // A lighting study in the view is what the analysis must refuse with the invalid
                // sun settings dialog.
                SetSunType(sun, SunAndShadowType.Lighting);
                host.Settle();
                // Clearing old results lets the final check prove that this attempt stored
                // nothing.
                host.Ui(() => SpatialFieldManager.GetSpatialFieldManager(host.View3D)?.Clear());
                TaskDialog.Shown.Clear();
                // Picking faces asks for an analysis once the faces are chosen.
                host.Ui(() => host.Control<Button>("button_SurfaceSelection").PerformClick());
                host.Settle();

                TaskDialog invalid = TaskDialog.Shown.Last();
                Assert.Equal(HostFixture.Text.GetString("QuerySunSettingInvalid"), invalid.MainInstruction);
                Assert.Equal(HostFixture.Text.GetString("LightingStudiesInfo"), invalid.MainContent);
                // The refused analysis must leave every primitive without results.
                Assert.DoesNotContain(host.Ui(() => SpatialFieldManager.GetSpatialFieldManager(host.View3D).Primitives.Values.ToList()), p => p.Results.Count > 0);
            }
            finally
            {
                SetSunType(sun, SunAndShadowType.MultiDayStudy);
                host.Settle();
            }
        }

        /// <summary>
        /// Like MoveTower, each helper makes one document change in its own committed transaction
        /// through the fixture's Ui call.
        /// </summary>
        void SetSunType(SunAndShadowSettings sun, SunAndShadowType type) => host.Ui(() =>
        {
            using (var transaction = new Transaction(host.Document, "Sun Settings"))
            {
                transaction.Start();
                sun.SunAndShadowType = type;
                transaction.Commit();
            }
        });

        void SetMassesHidden(Category mass, bool hidden) => host.Ui(() =>
        {
            using (var transaction = new Transaction(host.Document, "Visibility"))
            {
                transaction.Start();
                host.View3D.SetCategoryHidden(mass.Id, hidden);
                transaction.Commit();
            }
        });

        void SetStation(SiteLocation site, string station) => host.Ui(() =>
        {
            using (var transaction = new Transaction(host.Document, "Location"))
            {
                transaction.Start();
                // Changing the station name makes the add-in fetch weather data again, which is
                // what the station tests above rely on.
                site.WeatherStationName = station;
                transaction.Commit();
            }
        });
    }
}
