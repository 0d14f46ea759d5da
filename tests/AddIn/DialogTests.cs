/*
 * Drives the insolation add-in's dialog as a user would, as xUnit tests that share one host
 * fixture: they set combo indexes, click buttons and picture boxes, answer modal dialogs, and then
 * check labels, the stored view settings, the view's analysis results and exported files. Every
 * control or document access goes through host.Ui, and host.Settle follows each action so the work
 * it starts finishes before any assertion. A modal dialog is handled by queuing an action with
 * WhenShown before the click that opens it; ClickThrough then clicks and waits until the shared
 * counter actingOnDialogs is back to zero. Since the dialog, document and view persist between
 * tests, tests put shared choices back in finally blocks: detail surfaces off, analysis type 0,
 * picks restored, extra documents closed.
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
using Form = System.Windows.Forms.Form;
using View = Autodesk.Revit.DB.View;

namespace Tests.AddIn
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another and gives them the same
    /// HostFixture, so each test sees the dialog state the previous one left behind.
    /// </summary>
    [Collection("Host")]
    public class DialogTests
    {
        /// <summary>
        /// The shared fixture, injected by xUnit through the constructor.
        /// </summary>
        readonly HostFixture host;

        public DialogTests(HostFixture host)
        {
            this.host = host;
        }

        /// <summary>
        /// Expected strings are built from the same named resource text the dialog uses, so
        /// assertions hold whatever that text says.
        /// </summary>
        static string Text(string name) => HostFixture.Text.GetString(name);

        /// <summary>
        /// Finds a control of the open dialog by its name, through the fixture.
        /// </summary>
        T Control<T>(string name) where T : System.Windows.Forms.Control => host.Control<T>(name);

        /// <summary>
        /// Joins the result number label and the unit label with one space; for the roof tops it
        /// starts "149 " followed by the square-metre text, which the tests compare as a prefix.
        /// </summary>
        string Area => host.Ui(() => Control<Label>("label_Results2").Text + " " + Control<Label>("label_CustomAreaSelected").Text);

        /// <summary>Chooses a surface set in the combo, as the user does, and waits for its work.</summary>
        void ChooseSurfaceSet(int index)
        {
            // Setting SelectedIndex raises the combo's change event just as a user's choice does;
            // Settle then lets the surface and area work it starts finish.
            host.Ui(() => Control<ComboBox>("selectionSet_comboBox").SelectedIndex = index);
            host.Settle();
        }

        /// <summary>
        /// Counts WhenShown actions that are queued but have not finished; ClickThrough and the
        /// export test wait for it to reach zero, and Interlocked is used because the test thread
        /// reads it while the dialog thread changes it.
        /// </summary>
        int actingOnDialogs;

        /// <summary>
        /// A modal dialog blocks the host's thread in its own message loop: a timer on that thread finds
        /// the dialog of type T once it is shown and posts the user's actions on it to that loop.
        /// </summary>
        void WhenShown<T>(Action<T> user, string title = null) where T : Form
        {
            // Counted before the timer starts, so a ClickThrough that follows cannot see zero
            // before the dialog has even appeared.
            System.Threading.Interlocked.Increment(ref actingOnDialogs);
            host.Ui(() =>
            {
                // A Windows Forms timer ticks on the thread that created it, here the host's
                // thread, and its message loop keeps running while a modal dialog is shown, so it
                // polls every 50 ms.
                var timer = new Timer { Interval = 50 };
                timer.Tick += (s, e) =>
                {
                    // Only a visible form of type T counts, and a title, when given, narrows the
                    // match; the export test needs the title because it matches any Form.
                    T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && (title == null || f.Text == title));
                    if (form == null)
                        return;
                    // Disposed before acting, so a later tick cannot find the same form again and
                    // run the action twice.
                    timer.Dispose();
                    // BeginInvoke posts the action to the dialog's own modal loop, where it runs
                    // after this tick returns, just like input the user gives that dialog.
                    form.BeginInvoke(new Action(() =>
                    {
                        try
                        {
                            user(form);
                        }
                        finally
                        {
                            // Decremented in finally, so a failing action still releases the wait
                            // rather than leaving it to run out its full time.
                            System.Threading.Interlocked.Decrement(ref actingOnDialogs);
                        }
                    }));
                };
                timer.Start();
            });
        }

        /// <summary>The user's click that opens modal dialogs, driven by the actions given to WhenShown before it.</summary>
        void ClickThrough(string button)
        {
            // This click opens the dialogs the queued WhenShown actions are waiting for.
            host.Ui(() => Control<Button>(button).PerformClick());
            // Fails the test when the queued actions have not all run within the 30 passed to
            // WaitFor, for example when a dialog never opened.
            Assert.True(host.WaitFor(() => actingOnDialogs == 0, 30));
            host.Settle();
        }

        /// <summary>
        /// Searches every nested level of the form; Single throws when the name is missing or
        /// occurs more than once.
        /// </summary>
        static TC Find<TC>(Form form, string name) where TC : System.Windows.Forms.Control => (TC)form.Controls.Find(name, true).Single();

        [Fact]
        public void TheSurfaceSetComboSelectsMassFacesRoofTopsOrThePickedElementsAndTheAreaFollows()
        {
            host.OpenDialog();
            // Roof tops are only offered with detail surfaces on, so they are turned on first and
            // turned off again in finally for the tests that follow.
            SetDetailSurfaces(true);
            try
            {
                // Index 1 is the roof tops: 40 × 40 ft is 1,600 ft², about 148.6 m², which the
                // label rounds to 149.
                ChooseSurfaceSet(1);
                // The roof's top face: 40 x 40 ft.
                Assert.Equal("149 " + Text("MetersSquared"), Area.Substring(0, 4 + Text("MetersSquared").Length));
                // Index 2 is the mass faces of the model.
                ChooseSurfaceSet(2);
                Assert.StartsWith("2,527 " + Text("MetersSquared"), Area);

                // The user picks the block (60 x 40 x 30 ft) with the pick button.
                host.Ui(() => Control<Button>("button_SurfaceSelection").PerformClick());
                host.Settle();
                // The block's six faces give 2 × 2,400 + 2 × 1,800 + 2 × 1,200 = 10,800 ft², about
                // 1,003.4 m².
                Assert.StartsWith("1,003 " + Text("MetersSquared"), Area);
                // After a pick, the combo shows the user-defined entry instead of the set chosen
                // before.
                Assert.Equal(Text("SurfaceSelection_UserDefined"), host.Ui(() => Control<ComboBox>("selectionSet_comboBox").Text));
                // Exactly one selection hint form is open; it is owned by the dialog, and once the
                // pick ends it is hidden and selection mode is off.
                Form hint = host.Ui(() => Application.OpenForms.OfType<FormSurfaceSelection>().Single());
                Assert.Same(host.Dialog, host.Ui(() => hint.Owner));
                Assert.False(host.Ui(() => hint.Visible || host.Dialog.SelectionMode));
            }
            finally
            {
                SetDetailSurfaces(false);
            }
        }

        [Fact]
        public void PickingNothingCancelsAndKeepsTheSelectionAndRoofsWithoutDetailSurfacesWarnAndRevert()
        {
            host.OpenDialog();
            // With detail surfaces off, choosing roof tops later has to warn.
            SetDetailSurfaces(false);
            ChooseSurfaceSet(2);
            Document doc = host.Document;
            // The document's queued picks are saved and emptied so the coming pick gets nothing,
            // and they are put back in finally for later tests.
            var picks = doc.Picks.ToList();
            doc.Picks.Clear();
            try
            {
                // Index 0 starts a pick; with nothing picked it is cancelled, so the mass-face
                // area stays and selection mode ends.
                ChooseSurfaceSet(0);
                Assert.StartsWith("2,527 ", Area);
                Assert.False(host.Ui(() => host.Dialog.SelectionMode));
            }
            finally
            {
                doc.Picks.AddRange(picks);
            }

            ChooseSurfaceSet(2);
            // Cleared so that Single finds only the warning raised by the next choice.
            TaskDialog.Shown.Clear();
            ChooseSurfaceSet(1);
            Assert.Equal(Text("RoofSurfacesIfNoDetailedGeom"), TaskDialog.Shown.Single().MainInstruction);
            // After the warning, the combo reverts to the mass faces, and the area stays with it.
            Assert.Equal(2, host.Ui(() => Control<ComboBox>("selectionSet_comboBox").SelectedIndex));
            Assert.StartsWith("2,527 ", Area);

            // A view whose roof set lost its roof, shown again after detail surfaces were turned off
            // on another view: the mass faces are shown and selected.
            string path = Path.Combine(Path.GetTempPath(), "roofs-" + Guid.NewGuid().ToString("N") + ".xml");
            // A second model with two 3D views: R, which is active, and S, a 20 ft roof slab, and
            // a 20 ft box whose six 400 ft² faces make 2,400 ft².
            File.WriteAllText(path, "<Model title=\"Roofs\"><Site latitude=\"39.74\" longitude=\"-104.99\" timeZone=\"-7\" place=\"Denver, CO\" weatherStation=\"70002_2010\"/>" +
                "<View3D name=\"R\" sun=\"MultiDay\" active=\"true\"/><View3D name=\"S\" sun=\"MultiDay\"/><Roof id=\"2002\" name=\"Roof\" x=\"40\" y=\"0\" z=\"0\" dx=\"20\" dy=\"20\" dz=\"1\"/>" +
                "<Mass id=\"2001\" name=\"Box\" x=\"0\" y=\"0\" z=\"0\" dx=\"20\" dy=\"20\" dz=\"20\"/></Model>");
            // Opening the model makes it the active document, so the dialog follows it from here
            // on.
            Document other = host.Ui(() => host.UIApplication.OpenAndActivateDocument(path).Document);
            File.Delete(path);
            // Finds a 3D view of the second model by its name; Single throws unless exactly one
            // matches.
            Func<string, View3D> view = name => host.Ui(() => new FilteredElementCollector(other).OfClass(typeof(View3D)).Cast<View3D>().Single(v => v.Name == name));
            try
            {
                host.OpenDialog();
                // On view R, detail surfaces are turned on and roof tops chosen, then the user
                // moves to view S and turns detail surfaces off there.
                SetDetailSurfaces(true);
                ChooseSurfaceSet(1);
                host.Ui(() => host.UIApplication.ActiveUIDocument.ActiveView = view("S"));
                host.Settle();
                SetDetailSurfaces(false);
                host.Ui(() =>
                {
                    // The roof is deleted inside a transaction, as model changes require, and R is
                    // activated again in the same call.
                    using (var transaction = new Transaction(other, "Delete"))
                    {
                        transaction.Start();
                        other.Delete(new ElementId(2002));
                        transaction.Commit();
                    }
                    host.UIApplication.ActiveUIDocument.ActiveView = view("R");
                });
                host.Settle();
                // With its roof gone and detail surfaces off, R falls back to the mass faces: the
                // box's 2,400 ft², about 223 m².
                Assert.Equal(2, host.Ui(() => Control<ComboBox>("selectionSet_comboBox").SelectedIndex));
                Assert.StartsWith("223 ", Area);
            }
            finally
            {
                // Closed without saving, and settled so that the dialog leaves this document
                // before the next test.
                host.Ui(() => other.Close(false));
                host.Settle();
            }
        }

        /// <summary>The user's "include detail surfaces" choice, made in the settings dialog of the study settings.</summary>
        void SetDetailSurfaces(bool on)
        {
            // Two nested dialogs: the study-settings action queues the settings-dialog action,
            // then opens that dialog with the settings picture box, and applies after the inner
            // dialog has been accepted.
            WhenShown<FormStudySettings>(study =>
            {
                WhenShown<FormSettings>(settings =>
                {
                    string option = Text(on ? "MassDetail" : "Mass");
                    // Radio buttons are looked for one level down, inside each top-level control
                    // of the settings form, and matched by their shown text.
                    settings.Controls.Cast<System.Windows.Forms.Control>().SelectMany(g => g.Controls.OfType<RadioButton>()).Single(r => r.Text == option).Checked = true;
                    settings.AcceptButton.PerformClick();
                });
                Click(Find<PictureBox>(study, "pictureBox_Settings"));
                Find<Button>(study, "button_Apply").PerformClick();
            });
            // The counter rises to two with the nested action and must fall back to zero before
            // this returns.
            ClickThrough("button_StudySettings");
        }

        /// <summary>A click on a control that is not a button.</summary>
        static void Click(System.Windows.Forms.Control control) =>
            typeof(System.Windows.Forms.Control).GetMethod("OnClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(control, new object[] { EventArgs.Empty });

        [Fact]
        public void TheSunSettingsAndLegendButtonsPostTheirHostCommands()
        {
            host.OpenDialog();
            // The panel is opened first, so both buttons can be clicked as the user sees them.
            ShowResultsSettings();
            // Cleared so that only the commands posted by these two clicks are compared, in the
            // order they were clicked.
            host.UIApplication.PostedCommands.Clear();
            host.Ui(() => Control<Button>("button_SpecifySunPosition").PerformClick());
            host.Settle();
            host.Ui(() => Control<Button>("button_SpecifyPresentationStyle").PerformClick());
            host.Settle();
            Assert.Equal(new[] { "SunSettingDialog", "AnalysisDisplayLegend" }, host.UIApplication.PostedCommands.Select(c => c.Name));
        }

        /// <summary>The study settings stored in the view (its extensible-storage entity).</summary>
        CalculationSetting Stored() => host.Ui(() =>
        {
            // Lookup returns null while no schema with this GUID is registered; Stored then
            // returns null instead of reading the view.
            Autodesk.Revit.DB.ExtensibleStorage.Schema schema = Autodesk.Revit.DB.ExtensibleStorage.Schema.Lookup(new Guid("EA6529AD-D53F-4681-8091-9C9B85D2C531"));
            // The entity's string field holds the settings as XML, which CalculationSetting parses
            // back.
            return schema == null ? null : CalculationSetting.ParseFromXMLString(host.View3D.GetEntity(schema).Get<string>("SR_View_Calculation_Settings"));
        });

        /// <summary>The grid density the study settings dialog shows.</summary>
        int ShownComplexity()
        {
            // Set by the dialog action on the host's thread and read only after ClickThrough has
            // seen the action finish.
            int value = 0;
            WhenShown<FormStudySettings>(study =>
            {
                value = Find<InsolationAnalysis.Controls.CustomTrackBar>(study, "customTrackBar_AnalysisGrid").Value;
                // Closing without Apply, so reading the value changes nothing.
                study.Close();
            });
            ClickThrough("button_StudySettings");
            return value;
        }

        void SetComplexity(int value)
        {
            WhenShown<FormStudySettings>(study =>
            {
                // Moves the grid track bar and applies, as a user does in the study settings.
                Find<InsolationAnalysis.Controls.CustomTrackBar>(study, "customTrackBar_AnalysisGrid").Value = value;
                Find<Button>(study, "button_Apply").PerformClick();
            });
            ClickThrough("button_StudySettings");
        }

        /// <summary>The user opens the results-settings panel (data, units, style, export, legend) with its arrow.</summary>
        void ShowResultsSettings() => host.Ui(() =>
        {
            // Clicks the arrow only while the panel is hidden, so later calls leave an open panel
            // alone.
            if (!Control<GroupBox>("groupBox_ResultsSettings").Visible)
                Click(Control<PictureBox>("resultsMetrics_pictureBox"));
        });

        void ChooseUnits(int index)
        {
            host.Ui(() => Control<ComboBox>("comboBox_Units").SelectedIndex = index);
            host.Settle();
        }

        [Fact]
        public void CloseSavesTheStudySettingsIntoTheViewAndHidesAndTheXHidesWithoutSaving()
        {
            host.OpenDialog();
            ShowResultsSettings();
            // Units change on both sides of an applied study settings change, so the close has to
            // keep the last unit choice too.
            ChooseUnits(0);
            SetComplexity(30);
            ChooseUnits(2);
            host.Ui(() => Control<Button>("button_Close").PerformClick());
            host.Settle();
            // Close hides the dialog and writes units 2 and complexity 30 into the view's stored
            // settings.
            Assert.False(host.Ui(() => host.Dialog.Visible));
            Assert.Equal((EnumResultUnits)2, Stored().ResultUnits);
            Assert.Equal(30, Stored().Complexity);

            host.OpenDialog();
            // Opened again, the dialog reads back both values from the view.
            Assert.Equal(30, ShownComplexity());
            Assert.Equal(2, host.Ui(() => Control<ComboBox>("comboBox_Units").SelectedIndex));

            ShowResultsSettings();
            ChooseUnits(0);
            // Closing the form itself (the X) hides it but leaves the stored units at 2, although
            // 0 was chosen.
            host.Ui(() => host.Dialog.Close());
            host.Settle();
            Assert.False(host.Ui(() => host.Dialog.Visible));
            Assert.Equal((EnumResultUnits)2, Stored().ResultUnits);
        }

        [Fact]
        public void InAPerspectiveViewCloseWarnsAndTheDialogStaysOpen()
        {
            host.OpenDialog();
            // A second model whose active 3D view is a perspective view.
            Document doc = host.OpenModel("<View3D name=\"P\" sun=\"MultiDay\" perspective=\"true\" active=\"true\"/>");
            try
            {
                // What the host's view-activated event does when the user switches to that view.
                host.Ui(() => host.Dialog.SwitchToView(doc.ActiveView));
                // Cleared so that Single finds only the warning from Close.
                TaskDialog.Shown.Clear();
                host.Ui(() => Control<Button>("button_Close").PerformClick());
                host.Settle();
                Assert.Equal(Text("InactiveInView"), TaskDialog.Shown.Single().MainInstruction);
                Assert.True(host.Ui(() => host.Dialog.Visible));
            }
            finally
            {
                // Switched back and the perspective model closed in finally, so later tests use
                // the fixture's view.
                host.Ui(() => host.Dialog.SwitchToView(host.View3D));
                host.Ui(() => doc.Close(false));
            }
        }

        [Fact]
        public void HelpFromF1OrTheQuestionMarkOpensTheHelpLinkWithoutTheContextHelpCursor()
        {
            host.OpenDialog();
            // Both go to ProcessUtils.ProcessStart(HelpLink, shell, ignoring errors): under Mono the shell
            // cannot open the .chm help file and the failure is ignored, so the dialog carries on.
            host.Ui(() => Invoke(host.Dialog, "OnHelpRequested", new HelpEventArgs(System.Drawing.Point.Empty)));
            // Setting Cancel in a HelpButtonClicked handler stops Windows Forms from entering its
            // context-help cursor mode, which the next assertion checks.
            var cancel = new System.ComponentModel.CancelEventArgs();
            host.Ui(() => Invoke(host.Dialog, "OnHelpButtonClicked", cancel));
            Assert.True(cancel.Cancel);
            Assert.True(host.Ui(() => host.Dialog.Visible));
        }

        /// <summary>
        /// Looks up the protected handler on the base type of the dialog's runtime type, by name
        /// and exact argument type, and calls it on the dialog.
        /// </summary>
        static void Invoke(object target, string method, object argument) =>
            target.GetType().BaseType.GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, new[] { argument.GetType() }, null).Invoke(target, new[] { argument });

        /// <summary>The user clicks Analyze and waits for the coloured results.</summary>
        void Analyze()
        {
            host.Ui(() => Control<Button>("button_Analyze").PerformClick());
            // Waits up to 120 for a completed status and coloured primitives in the view; with ?.
            // a missing manager makes the lifted comparison false, and a failure reports the
            // status and every task dialog shown.
            Assert.True(host.WaitFor(() => InsolationAnalysisModel.GetInstance().AnalysisPackage?.CalculationStatus == EnumAnalysisStatus.Completed
                && SpatialFieldManager.GetSpatialFieldManager(host.View3D)?.Primitives.Count > 0, 120),
                "status " + host.Ui(() => InsolationAnalysisModel.GetInstance().AnalysisPackage?.CalculationStatus) + ", dialogs: " + string.Join(" | ", TaskDialog.Shown.Select(t => t.MainInstruction)));
            host.Settle();
        }

        /// <summary>
        /// False when the view has no spatial field manager, since null &gt; 0 is false.
        /// </summary>
        bool HasResults => host.Ui(() => SpatialFieldManager.GetSpatialFieldManager(host.View3D)?.Primitives.Count > 0);

        void ChooseAnalysisType(int index)
        {
            host.Ui(() => Control<ComboBox>("comboBox_AnalysisType").SelectedIndex = index);
            host.Settle();
        }

        [Fact]
        public void TheStudySettingsDialogShowsTheGridEstimateAndOkAppliesTheStudyAndClearsTheResults()
        {
            host.OpenDialog();
            // An analysis runs first, so there are results for applying the study settings to
            // clear.
            ChooseAnalysisType(0);
            ChooseSurfaceSet(2);
            Analyze();
            string before = null, after = null, location = null;
            bool periodEnabled = false, costEnabled = true;
            WhenShown<FormStudySettings>(study =>
            {
                var grid = Find<InsolationAnalysis.Controls.CustomTrackBar>(study, "customTrackBar_AnalysisGrid");
                location = study.Controls.Find("locationLabel", true).Single().Text;
                periodEnabled = Find<ComboBox>(study, "analysisPeriodComboBox").Enabled;
                costEnabled = Find<TextBox>(study, "textBox_EnergyCost").Enabled;
                // The estimate text is read at grid 10 and again at 90, before the period is set
                // to 0 and applied.
                grid.Value = 10;
                before = grid.Text;
                grid.Value = 90;
                after = grid.Text;
                Find<ComboBox>(study, "analysisPeriodComboBox").SelectedIndex = 0;
                Find<Button>(study, "button_Apply").PerformClick();
            });
            ClickThrough("button_StudySettings");

            // The expected text fills the weather-data format with station "70002" and the place.
            Assert.Equal(string.Format(Text("WeatherDataString"), "70002", "Denver, CO"), location);
            Assert.True(periodEnabled);
            Assert.False(costEnabled);
            // Split('{')[0] keeps the format's text before its first placeholder, so only the
            // fixed opening of the estimate is compared.
            Assert.StartsWith(Text("AnalysisPointsEstimate").Split('{')[0], before);
            Assert.NotEqual(before, after);
            // Applying changed study settings removed the earlier results from the view.
            Assert.False(HasResults);
            Assert.Equal(90, ShownComplexity());
            int period = -1;
            WhenShown<FormStudySettings>(study =>
            {
                period = Find<ComboBox>(study, "analysisPeriodComboBox").SelectedIndex;
                study.Close();
            });
            ClickThrough("button_StudySettings");
            Assert.Equal(0, period);
        }

        [Fact]
        public void AChangeOfTheAnalysisPeriodAloneIsKept()
        {
            host.OpenDialog();
            ChooseAnalysisType(0);
            int shown = -1, kept = -1;
            WhenShown<FormStudySettings>(study =>
            {
                var period = Find<ComboBox>(study, "analysisPeriodComboBox");
                shown = period.SelectedIndex;
                // Flips the period between the first two entries: 0 becomes 1 and 1 becomes 0.
                period.SelectedIndex = 1 - shown;
                Find<Button>(study, "button_Apply").PerformClick();
            });
            ClickThrough("button_StudySettings");
            // The user looks at the sample's floor plan, as the host's view drop-down does, then at its 3D view again.
            host.Ui(() => host.UIApplication.ActiveUIDocument.ActiveView = new FilteredElementCollector(host.Document).OfClass(typeof(View)).Cast<View>().Single(v => v.ViewType == ViewType.FloorPlan));
            // Each view change is settled, so the dialog handles leaving the 3D view and coming
            // back to it in turn.
            host.Settle();
            host.Ui(() => host.UIApplication.ActiveUIDocument.ActiveView = host.View3D);
            host.Settle();
            WhenShown<FormStudySettings>(study =>
            {
                kept = Find<ComboBox>(study, "analysisPeriodComboBox").SelectedIndex;
                study.Close();
            });
            ClickThrough("button_StudySettings");
            // The period applied alone survives the trip through the floor plan.
            Assert.Equal(1 - shown, kept);
        }

        [Fact]
        public void AfterAPVAnalysisTheBuildingsEnergyAloneRecomputesTheOffsetAndKeepsTheResults()
        {
            host.OpenDialog();
            // Analysis type 1 is PV; type 0 is put back in finally for later tests.
            ChooseAnalysisType(1);
            try
            {
                ChooseSurfaceSet(2);
                Analyze();
                // NumberStyles.Number accepts thousands separators such as "12,345" in the label.
                double energy = double.Parse(host.Ui(() => Control<Label>("label_Results1_Main").Text), System.Globalization.NumberStyles.Number);
                WhenShown<FormStudySettings>(study =>
                {
                    // Only the building energy changes: entry 0 of its combo, with 2,000,000.
                    Find<ComboBox>(study, "comboBox_BuildingEnergy").SelectedIndex = 0;
                    Find<TextBox>(study, "textBox_BuildingEnergy").Text = "2000000";
                    Find<Button>(study, "button_Apply").PerformClick();
                });
                ClickThrough("button_StudySettings");

                // This change keeps the PV results in the view.
                Assert.True(HasResults);
                // The offset is the analysed energy over the building energy: 500,000 gives
                // 500,000 / 2,000,000 × 100 = 25 before the format rounds it.
                Assert.Equal(string.Format(Text("RoundedPercentage"), energy / 2000000 * 100), host.Ui(() => Control<Label>("label_Results2").Text));
                Assert.Equal(string.Format(Text("EnergyOffsetLabel"), 2000000, Text("KiloWattsPerYearLabel")), host.Ui(() => Control<Label>("label_CustomAreaSelected").Text));
            }
            finally
            {
                ChooseAnalysisType(0);
            }
        }

        [Fact]
        public void ForPvTheStudySettingsTakeTheEconomicsAndTextThatIsNotANumberCountsAsZero()
        {
            host.OpenDialog();
            ChooseAnalysisType(1);
            try
            {
                WhenShown<FormStudySettings>(study =>
                {
                    // Text that is not a number, which should read back as zero.
                    Find<TextBox>(study, "textBox_EnergyCost").Text = "cheap";
                    Find<TextBox>(study, "textBox_EscalationPercent").Text = "2.5";
                    Find<TextBox>(study, "textBox_BuildingArea").Text = "1200";
                    Find<TextBox>(study, "textBox_BuildingEnergy").Text = "45000";
                    Find<ComboBox>(study, "PanelTypeComboBox").SelectedIndex = 2;
                    Find<InsolationAnalysis.Controls.CustomTrackBar>(study, "coverageTrackBar").Value = 60;
                    Find<InsolationAnalysis.Controls.CustomTrackBar>(study, "customTrackBar_PaybackLimit").Value = 20;
                    Find<Button>(study, "button_Apply").PerformClick();
                });
                ClickThrough("button_StudySettings");

                string[] shown = null;
                WhenShown<FormStudySettings>(study =>
                {
                    // Reads the text of each control, in the same order as the expected array
                    // below.
                    shown = new[] { "textBox_EnergyCost", "textBox_EscalationPercent", "textBox_BuildingArea", "textBox_BuildingEnergy", "PanelTypeComboBox", "coverageTrackBar", "customTrackBar_PaybackLimit" }
                        .Select(n => study.Controls.Find(n, true).Single().Text).ToArray();
                    study.Close();
                });
                ClickThrough("button_StudySettings");
                // "cheap" comes back as zero in the current culture's currency, numbers come back
                // with thousands separators (1200 as "1,200"), and the panel and the track bars
                // show their formatted labels.
                Assert.Equal(new[] { 0.0.ToString("C"), "2.5", "1,200", "45,000", ResultsUtil.GetPanelList()[2].Name, string.Format(Text("PanelCoverageDetailLabel"), 60), string.Format(Text("PaybackLimit"), 20) }, shown);
            }
            finally
            {
                ChooseAnalysisType(0);
            }
        }

        [Fact]
        public void TheDisplayCombosSwitchTheDataListUnitsAndStyleOfTheResults()
        {
            host.OpenDialog();
            ChooseAnalysisType(0);
            ChooseSurfaceSet(2);
            ShowResultsSettings();
            // Metric units, so the average read below can be compared after the later analysis in
            // the same units.
            ChooseUnits(0);
            Analyze();
            SpatialFieldManager sfm = host.Ui(() => SpatialFieldManager.GetSpatialFieldManager(host.View3D));
            string[] data = host.Ui(() => Control<ComboBox>("comboBox_Data").Items.Cast<object>().Select(i => i.ToString()).ToArray());
            // The data combo lists the utility's data strings, in the same order.
            Assert.Equal(DisplayEnumUtility.GetDataEnumStrings(), data);

            int measurement = host.Ui(() => sfm.CurrentMeasurement);
            host.Ui(() => Control<ComboBox>("comboBox_Data").SelectedIndex = 1);
            host.Settle();
            // Choosing another data entry switches the measurement the view shows.
            Assert.NotEqual(measurement, host.Ui(() => sfm.CurrentMeasurement));
            Assert.Equal(Text("AverageInsolationLabel"), host.Ui(() => Control<Label>("label_Title_1").Text));
            // Kept to compare with the same figure after the second analysis.
            double average = double.Parse(host.Ui(() => Control<Label>("label_Results1_Main").Text));
            host.Ui(() => Control<ComboBox>("comboBox_Data").SelectedIndex = 2);
            host.Settle();
            Assert.Equal(Text("PeakInsolationLabel"), host.Ui(() => Control<Label>("label_Title_1").Text));
            string metric = host.Ui(() => Control<Label>("label_Results1_Main").Text);
            ChooseUnits(2);
            // Units 2 converts the shown value and moves the area label to square feet.
            Assert.NotEqual(metric, host.Ui(() => Control<Label>("label_Results1_Main").Text));
            Assert.StartsWith(Text("FeetSquared"), host.Ui(() => Control<Label>("label_CustomAreaSelected").Text));
            ChooseUnits(3);
            string percent = DisplayEnumUtility.UnitEnumToStringMap[EnumResultUnits.Percent];
            // With units 3, both supplemental labels show the percent unit text.
            Assert.Equal(new[] { percent, percent }, host.Ui(() => new[] { Control<Label>("label_Results1_MainSupplemental").Text, Control<Label>("label_Results1_SubTextSupplemental").Text }));
            // Back to units 0 before the style and analysis-type checks.
            ChooseUnits(0);

            string[] styles = host.Ui(() => Control<ComboBox>("comboBox_Style").Items.Cast<object>().Select(i => i.ToString()).ToArray());
            // Entry 0 means no style.
            Assert.Equal(Text("StyleNone"), styles[0]);
            Assert.Contains(Text("AVFStyle_SolarAnalysisDefault"), styles);
            host.Ui(() => Control<ComboBox>("comboBox_Style").Text = Text("AVFStyle_SolarAnalysisDefault"));
            host.Settle();
            // The add-in gives the style to the results' schema.
            Func<string> resultsStyle = () => host.Ui(() => sfm.GetRegisteredResults().Select(i => host.Document.GetElement(sfm.GetResultSchema(i).AnalysisDisplayStyleId)?.Name).Last());
            // Reads the display style name of the last registered results' schema.
            Assert.Equal(Text("AVFStyle_SolarAnalysisDefault"), resultsStyle());
            host.Ui(() => Control<ComboBox>("comboBox_Style").SelectedIndex = 0);
            host.Settle();
            // The ?. turns a style id that names no element into null: entry 0 removes the style
            // from the results.
            Assert.Null(resultsStyle());

            ChooseAnalysisType(1);
            Assert.Equal(DisplayEnumUtility.GetPVDataEnumStrings(), host.Ui(() => Control<ComboBox>("comboBox_Data").Items.Cast<object>().Select(i => i.ToString()).ToArray()));
            // The PV analysis type lists its own data strings and shows the info icon; type 0
            // hides it again.
            Assert.True(host.Ui(() => Control<PictureBox>("pictureBox_Info").Visible));
            ChooseAnalysisType(0);
            Assert.False(host.Ui(() => Control<PictureBox>("pictureBox_Info").Visible));
            // Analysed again with the average kept, the results keep their units.
            host.Ui(() => Control<ComboBox>("comboBox_Data").SelectedIndex = 1);
            // The average stays chosen, so the new analysis is shown in the same data and units as
            // before.
            host.Settle();
            Analyze();
            // Within 10% of the earlier average: 1,000 before allows 900 to 1,100.
            Assert.InRange(double.Parse(host.Ui(() => Control<Label>("label_Results1_Main").Text)) / average, 0.9, 1.1);
            // Back to data entry 0 for the tests that follow.
            host.Ui(() => Control<ComboBox>("comboBox_Data").SelectedIndex = 0);
            host.Settle();
        }

        [Fact]
        public void ExportWritesTheSettingsSurfacesAndPointsToTheChosenCsvFile()
        {
            host.OpenDialog();
            ChooseAnalysisType(0);
            ChooseSurfaceSet(2);
            ShowResultsSettings();
            ChooseUnits(0);
            Analyze();
            // Export is only enabled once results exist.
            Assert.True(host.Ui(() => Control<PictureBox>("pictureBox_Export").Enabled));
            // A unique temporary path, deleted in finally.
            string path = Path.Combine(Path.GetTempPath(), "export-" + Guid.NewGuid().ToString("N") + ".csv");
            // The save-file dialog is a form of Mono's own: the user types the name and clicks Save.
            WhenShown<Form>(save =>
            {
                // Flattens the save dialog one level deep: each top-level control and its direct
                // children.
                var all = save.Controls.Cast<System.Windows.Forms.Control>().SelectMany(c => new[] { c }.Concat(c.Controls.Cast<System.Windows.Forms.Control>()));
                // The editable drop-down placed directly on the form is the file name box.
                all.OfType<ComboBox>().First(c => c.Parent == save && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                // "&" is stripped because it marks the button's keyboard shortcut in its text.
                all.OfType<Button>().First(b => b.Text.Replace("&", "") == "Save").PerformClick();
            }, Text("FileDialog_Export_Title"));
            // The export picture box opens the save dialog; waiting on the counter here does what
            // ClickThrough does for buttons.
            host.Ui(() => Click(Control<PictureBox>("pictureBox_Export")));
            Assert.True(host.WaitFor(() => actingOnDialogs == 0, 30));
            host.Settle();
            try
            {
                string[] lines = File.ReadAllLines(path);
                // Row 0 is the header, and row 1, the settings, ends with longitude, latitude and
                // the result unit.
                Assert.StartsWith("Source,", lines[0]);
                Assert.EndsWith("-104.99,39.74,kWh/m²", lines[1]);
                // The face rows lie between the surface header and the point header.
                int surfaces = Array.FindIndex(lines, l => l.StartsWith("Analysis Surface,"));
                int points = Array.FindIndex(lines, l => l.StartsWith("Point Index,"));
                // The twelve faces of the tower (1001) and the block (1002), then one row per point.
                double[][] rows = lines.Skip(surfaces + 1).Take(points - surfaces - 1).Where(l => l.Contains(",Mass,100"))
                    .Select(l => l.Split(',').Skip(4).Take(3).Select(double.Parse).ToArray()).ToArray();
                // Only rows of the two masses' faces are counted, six faces each.
                Assert.Equal(12, rows.Length);
                // Average (kWh/m²) times the written area (m²) is the surface's total; the totals make the
                // study's (which weighs the faces by their points, so within 1%).
                Assert.All(rows, r => Assert.Equal(r[0] * r[1], r[2], 6));
                // Column 7 of the settings row is the study total, which the face totals must
                // match within 1%.
                Assert.InRange(rows.Sum(r => r[2]) / double.Parse(lines[1].Split(',')[7]), 0.99, 1.01);
                // The first point row carries index 1.
                Assert.StartsWith("1,", lines[points + 1]);
                // One average a face, however often the summary was worked out.
                Assert.Equal(12, host.Ui(() => InsolationAnalysisModel.GetInstance().AnalyzeFacesMgr.GetViewAnalyzeFaceAverages(host.View3D.UniqueId).Count));
            }
            finally
            {
                // Deleted in finally, even when an assertion above fails.
                File.Delete(path);
            }
        }
    }
}
