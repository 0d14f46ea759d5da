/*
 * A modeless Windows Forms dialog that drives a solar study on a Revit view. It collects study
 * settings, surface selection and display options, shows summary results, and lets the user start,
 * stop, export and hide the analysis. Most user actions do not touch the model directly; they hand
 * a task to the shared model's ExternalEventMgr, and that path calls back into the public methods
 * near the end of this class, such as CheckAndInvokeAnalysis, SelectSurfaces and
 * UpdateInsolationDialog. Study values live in private fields: SetLocalVariablesForView fills them
 * from a CalculationSetting and GetCalculationSetting writes them back, while per-view state sits
 * in UIMemoryModel objects looked up by the active view. SwitchToView sets the view that every
 * view-dependent method reads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Ecotect.EcotectAPI;
using Autodesk.Ecotect.ClimateData;
using Autodesk.Revit.DB.Analysis;
using UserInterfaceUtility.Framework.Processes;
using View = Autodesk.Revit.DB.View;

namespace InsolationAnalysis
{
    /// <summary>
    /// Closing is turned into hiding (see FormInsolation_FormClosing), so one form object keeps its
    /// fields across shows; the fields, not the controls, hold most study values between views.
    /// </summary>
    public class Form_Insolation : System.Windows.Forms.Form
    {
        #region METHODS

        #region OVERRIDES

		/// <summary>
		/// Returns the shared instance kept by the Singleton helper, the same way the model and the
		/// surface selection form are fetched elsewhere in this class.
		/// </summary>
		public static Form_Insolation GetInstance() => Singleton<Form_Insolation>.GetInstance();

		/// <summary>
		/// Builds the controls, fills the selection and data lists, places the form and fetches the
		/// shared model; no view is read here, so view state arrives later through SwitchToView and
		/// the Load handler.
		/// </summary>
		public Form_Insolation( )
		{
			InitializeComponent();
			// The order matters: GetCalculationSetting maps index 0, 1 and 2 to User, RoofExterior
			// and Mass, and SetSelectionSet casts the enum value straight to an index, so the enum
			// values must agree with this order.
			this.selectionSet_comboBox.Items.Add(Properties.Resources.SurfaceSelection_UserDefined);
			this.selectionSet_comboBox.Items.Add(Properties.Resources.SurfaceSelection_RoofExterior);
			this.selectionSet_comboBox.Items.Add(Properties.Resources.SurfaceSelection_AllMassFaces);
			// overwrite the datasource for resources of Data and Units comboboxes
			this.comboBox_Data.SelectedIndexChanged -= new System.EventHandler(this.comboBox_Data_SelectedIndexChanged);
			// Detaching first keeps the DataSource assignment, which selects the first item, from
			// running comboBox_Data_SelectedIndexChanged and raising a ChangeData task before the
			// form has a view.
			this.comboBox_Data.DataSource = DisplayEnumUtility.GetDataEnumStrings();
			this.comboBox_Data.SelectedIndexChanged += new System.EventHandler(this.comboBox_Data_SelectedIndexChanged);
			
			this.comboBox_Units.SelectedIndexChanged -= new System.EventHandler(this.comboBox_Units_SelectedIndexChanged);
			// Same pattern for the units list: binding it with the handler attached would raise a
			// ChangeUnit task.
			this.comboBox_Units.DataSource = DisplayEnumUtility.GetUnitEnumStrings();
			this.comboBox_Units.SelectedIndexChanged += new System.EventHandler(this.comboBox_Units_SelectedIndexChanged);

			this.ShowInTaskbar = true;
			this.StartPosition = FormStartPosition.Manual;
			// With a manual start position this centres the form on the primary screen; for
			// example a 400 by 600 form on a 1920 by 1080 screen lands at (760, 240).
			this.Location = new System.Drawing.Point((Screen.PrimaryScreen.Bounds.Width - this.Width) / 2, (Screen.PrimaryScreen.Bounds.Height - this.Height) / 2);
			
			// Every external event task and per-view memory model used by this form goes through
			// this shared model.
			m_Model = Singleton<InsolationAnalysisModel>.GetInstance();
		}

        /// <summary>
        /// Runs when the form is first shown. Local fields are filled from the view's memory model
        /// before InitResultSettings and SetResultsSummaryText read them, and setting the analysis
        /// type index afterwards runs comboBox_AnalysisType_SelectedIndexChanged, which rebuilds
        /// the data list and summary for that type.
        /// </summary>
        private void FormInsolation_Load(object sender, EventArgs e)
        {
			SetVersionInfo();
            // transfer the Ecotect results data from saved settings variables to local variables

            // initiate Application.Default setting variables from in-memory memory model
            UIMemoryModel memoryModel = m_Model.UIMemoryModelMgr.GetMemoryModelForView(m_ActiveView);
            // SetLocalVariablesForView also accepts a null setting and then installs defaults.
            SetLocalVariablesForView(memoryModel.CalcSetting);
            m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.SetDefaultDisplayStyle, ActiveView);

            // During journal replay the results settings group keeps its designed visibility; in
            // normal use the form opens collapsed.
            if (!BrowserUtility.IsJournalReplaying())
            {
                ShrinkForm();
            }
			InitResultSettings();

            SetResultsSummaryText();

			// Set default calculation method
			this.comboBox_AnalysisType.SelectedIndex = (int)EAnalysisType.Insolation;
			// Set default export file type
			this.comboBox_ExportType.SelectedIndex = 0;

			// Queued last, after the analysis type and export type are set, so the refresh of
			// enabled state and selection works on the final control values.
			m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.UpdateInsolationDialog);
        }

        /// <summary>
        /// Copies a stored CalculationSetting into the form's fields, or installs defaults when
        /// given null. Data type and units are stored as display strings through
        /// DisplayEnumUtility, so GetCalculationSetting can map them back to enums later.
        /// </summary>
        private void SetLocalVariablesForView(CalculationSetting CalcSetting)
        {
            if (null != CalcSetting)
            {
                dataTypeSelection = DisplayEnumUtility.DataEnumToStringMap[CalcSetting.ResultAccumulator];
                unitSelection = DisplayEnumUtility.UnitEnumToStringMap[CalcSetting.ResultUnits];
                complexityValue = CalcSetting.Complexity;
                buildingAreaSelection = CalcSetting.BuildingAreaSelection;
				analysisPeriod = CalcSetting.AnalysisPeriod;
                buildingArea = CalcSetting.BuildingArea;
                buildingEnergySelection = CalcSetting.BuildingEnergySelection;
                buildingEnergy = CalcSetting.BuildingEnergy;
                energyCost = CalcSetting.EnergyCost;
                escalation = CalcSetting.Escalation;
                panelType = CalcSetting.PanelType;
                coverage = CalcSetting.Coverage;
				paybackLimit = CalcSetting.PaybackLimit;
                // SetSelectionSet changes the combo box without raising a selection task, so only
                // the displayed choice changes here.
                SetSelectionSet(CalcSetting.SurfaceSelection);

            }
            else
            {
                dataTypeSelection = DisplayEnumUtility.GetDataEnumStrings()[0];
                unitSelection = DisplayEnumUtility.GetUnitEnumStrings()[0];
                // With no stored setting, the default surface set depends on the user preference:
                // roofs need detail surfaces, so without them all mass faces are chosen instead,
                // and the matching selection task is queued at once.
                if (Properties.User.Default.IncludeDetailSurfaces)
                {
                    SetSelectionSet(ESurfaceSelection.RoofExterior);
                    m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.SelectRoofSurfaces);
                }
                else
                {
                    SetSelectionSet(ESurfaceSelection.Mass);
                    m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.SelectAllMassFaces, ActiveView);
                }
                // Defaults for a view with no stored setting. Building area and energy of 0 keep
                // SetPVBuildingOffsetResults from computing an offset, because it requires values
                // above 0.001, so the PV panel area is shown there until the user enters them.
                complexityValue = 50;
                this.buildingAreaSelection = EBuildingArea.UserEntered;
				// Set default Solar Analysis Method to Insolation
				this.analysisPeriod = EAnalysisPeriod.FromSunSettings;
                this.buildingArea = 0;
                this.buildingEnergySelection = EBuildingEnergy.EUI;
                this.buildingEnergy = 0;
                this.energyCost = 0.15;
                this.escalation = 0;
                this.panelType = Properties.Resources.PanelType16Percent;
                this.coverage = 100;
				this.paybackLimit = 50;
            }
        }

        /// <summary>
        /// Each time the form becomes visible again the view's default display style is requested;
        /// hiding does nothing.
        /// </summary>
        private void FormInsolation_VisibilityChanged(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.SetDefaultDisplayStyle, ActiveView);
            }
        }

        /// <summary>
        /// Cancelling stops WinForms from entering its context-help cursor mode, so the title-bar
        /// help button opens the help topic directly, just like pressing F1 through HelpRequested.
        /// </summary>
        private void FormInsolation_HelpButtonClicked(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            OpenInsolationHelpTopic();
        }

        private void FormInsolation_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            OpenInsolationHelpTopic();
        }

        #endregion

        #region DELEGATES

        /// <summary>
        /// Launch analysis
        /// </summary>
        /// <param name="sender">Object that sent the event (unused).</param>
        /// <param name="e">EventArgs parameter (unused).</param>
        private void button_Analyze_Click(object sender, EventArgs e)
        {
			// A disabled sun button together with the idle button text occurs after
			// EnableInsolationDialog(false), which disables the sun button but leaves the idle
			// text set by UpdateInsolationDialog. During a run the button shows
			// AnalyzeButtonText1, so a click then passes this check and reaches
			// CheckAndInvokeAnalysis.
			if (!this.button_SpecifySunPosition.Enabled && this.button_Analyze.Text.CompareTo(Properties.Resources.AnalyzeButtonText2) == 0)
			{
				TaskDialog td = new TaskDialog(Properties.Resources.Title);
				td.TitleAutoPrefix = false;
				td.MainIcon = TaskDialogIcon.TaskDialogIconWarning;
				td.MainInstruction = Properties.Resources.AnalyzeInDifferentView;
				td.Show();
				return;
			}


			// The display style is matched to the chosen data type before the analysis task is
			// queued, so the results are drawn with the matching style.
			AutoChangeAnalysisDisplayStyle();
			
			// CheckAndInvokeAnalysis decides whether this click starts a run, stops one, or first
			// asks for surfaces.
			m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.CheckAndInvokeAnalysis);
        }

       /// <summary>
		/// Get the weather data file name from the open file dialog.
		/// </summary>
		/// <param name="sender">Object that sent the event (unused).</param>
		/// <param name="e">EventArgs parameter (unused).</param>
		private void button_SpecifyPresetSettingFile_Click(object sender, EventArgs e)
		{
            // The dialog opens in a Weather Data folder inside the parent of the assembly's
            // folder: for an assembly in ...\Root\bin the start folder is ...\Root\Weather Data\.
            // The chosen file only sets m_Model.WeatherDataFile; nothing is loaded here.
            string dir = Assembly.GetExecutingAssembly().Location;
            string path = Path.GetDirectoryName(dir);
            String slnDir = path.Substring(0, path.LastIndexOf('\\'));
            String weatherFilesDir = slnDir + "\\Weather Data\\";
          
            OpenFileDialog file = new OpenFileDialog();

            file.InitialDirectory = weatherFilesDir;
            file.Title = Properties.Resources.SpecifyFile;
            file.Filter = Properties.Resources.WeaFilter;
			if (file.ShowDialog() == DialogResult.OK)
			{
				m_Model.WeatherDataFile = file.FileName;
			}
		}
        
		/// <summary>
		/// Show or hide the legend
		/// </summary>
		private void button_SpecifyPresentationStyle_Click(object sender, EventArgs e)
		{
			// Showing or hiding the legend is done by the external event task for the active view.
			m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.LegendShowHide, ActiveView);
		}

		/// <summary>
		/// Retrieve the sun settings dialog, which should already be
		/// open and set up.
		/// </summary>
		/// <param name="sender">Object that sent the event (unused).</param>
		/// <param name="e">EventArgs parameter (unused).</param>
		private void button_SpecifySunPosition_Click(object sender, EventArgs e)
		{
			// Any exception from raising the task is swallowed, so the button then does nothing
			// visible.
			try
			{
				m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.ShowSunSettingDialog, ActiveView);
			}
			catch (System.Exception) { }
		}
		
		/// <summary>
		/// Hide the modeless dialog if the user X's out.
		/// </summary>
		/// <param name="sender">Object that sent the event (unused).</param>
		/// <param name="e">EventArgs parameter (unused).</param>
		private void FormInsolation_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			// Closing is always cancelled: the X button never disposes the form, it only hides it
			// through the HideDialog task, so fields and memory models survive until the next
			// show. A perspective view, or a choice to keep a running analysis going, leaves the
			// form open.
			e.Cancel = true;
			
			if(IsOKToClose())
			{
				// stop the calculation first
				if (!StopIfAnalyzing())
				{
					// Don't close form! (e.Cancel is already set to true)
					// in this case just return
					return;
				}
				else
				{
					m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.HideDialog);
				}
			}
		}
		
		/// <summary>
		/// Close the dialog
		/// </summary>
		/// <param name="sender">Object that sent the event (unused).</param>
		/// <param name="e">EventArgs parameter (unused).</param>
		private void button_Close_Click(object sender, EventArgs e)
		{
			// Unlike the X button, Close first queues a save of the settings to the last supported
			// view, passing true to that task, and then hides the form.
			if(IsOKToClose())
			{
				// stop the calculation first
				if (!StopIfAnalyzing())
				{
					// Don't close form!
					return;
				}
				else
				{
					m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.SaveCalculationSettingToLastSupportedView, true);
					m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.HideDialog);
				}
			}
		}
				
		/// <summary>
		/// Ask the user to change the view type to a Rendered 
		/// Orthographic view if we're in an inactive view.
		/// </summary>
		private bool IsOKToClose()
		{
			// Closing is refused only for a perspective 3D view, after a warning; every other view
			// type passes.
			bool ok = true;
			
			if (ViewType.ThreeD == ActiveView.ViewType)
			{
				View3D view = ActiveView as View3D;
				if (view.IsPerspective)
				{
                    TaskDialog td = new TaskDialog(Properties.Resources.Title);
                    td.TitleAutoPrefix = false;
                    td.MainIcon = TaskDialogIcon.TaskDialogIconWarning;
                    td.MainInstruction = Properties.Resources.InactiveInView;
					td.Show();
					ok = false;
				}
			}
			
			return ok;
		}
        
		/// <summary>
		/// When the precision control is moved by the user, mark the data 
		/// to indicate that the display must be updated.
		/// </summary>
		/// <param name="sender">Object that sent the event (unused).</param>
		/// <param name="e">ScrollEventArgs in case we want to know something changed (unused).</param>
		private void trackBar_Precision_Scroll(object sender, ScrollEventArgs e)
		{
			// Only the final scroll event triggers an update, so dragging the bar queues one task
			// instead of one per tick.
			if (e.Type == ScrollEventType.EndScroll)
			{
				m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.UpdateAnalysisResultsIfRequired, ActiveView, false);
			}
		}

		private void button_SaveImageToProject_Click(object sender, EventArgs e)
		{
			m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.CheckToSaveImageToProject);
		}

		/// <summary>
		/// This method is need to support syncronized ExternalEvent invoking
		/// </summary>
		internal void CheckToSaveImageToProject()
		{
			// Runs when the CheckToSaveImageToProject task is processed and works on the active
			// document of the stored UIApplication, which must have been set.
			m_Model.SaveImageToProjectMgr.SaveToProject(m_UIApp.ActiveUIDocument.Document);
		}

        /// <summary>
        /// Opens a save file dialog and prompts the user for a file name in which to write the 
        /// results in CSV format.
        /// </summary>
        private void button_Export_Click(object sender, EventArgs e)
        {
            // An empty name means the dialog was cancelled. A chosen name is also stored in the
            // static CalculationSetting.m_AutoExportLocationString, which GetExportFileName uses
            // to prefill the next dialog.
            string exportFileName = GetExportFileName();
            if ( !string.IsNullOrWhiteSpace(exportFileName) )
            {
                m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.ExportResultsToCSV, ActiveView, exportFileName);
				CalculationSetting.m_AutoExportLocationString = exportFileName;
            }
        }

        private void button_DriveGeom_Click(object sender, EventArgs e)
        {
            // Each click builds a fresh helper for the current view and calls it directly, without
            // an external event task.
            DriveCurtainPanelGeometry panelGeometry = new DriveCurtainPanelGeometry(ActiveView);
            panelGeometry.DriveResultsToModifyCurtainPanelGeom();
        }

        private void button_Setup_Click(object sender, EventArgs e)
        {
            DriveCurtainPanelGeometry panelGeometry = new DriveCurtainPanelGeometry(ActiveView);
            panelGeometry.PrepareToModifyCurtainPanelGeom();
        }

        #endregion

        #region PROPERTIES

		/// <summary>
		/// Set by the code that creates the form; UpdateAnalysisDisplayStyles checks it before
		/// touching the document.
		/// </summary>
		public Autodesk.Revit.ApplicationServices.Application Application
        {
            get
            {
                return m_App;
            }
			set
			{
				m_App = value;
			}
        }

        /// <summary>
		/// Returns the UIApplication associated with this form.
		/// </summary>
        public Autodesk.Revit.UI.UIApplication UIApplication
		{
            // Must be set before any method that reads the active document, such as
            // UpdateResultsSettingsData, GetSelectedFaceArea or InvokeStudySettings.
            get
            {
                return m_UIApp;
            }
			set
			{
				m_UIApp = value;
			}
        }
		
        /// <summary>
        /// Returns the active view we end up analyzing.  We need to make some form
        /// modifications if this is not an active view.
        /// </summary>
        public Autodesk.Revit.DB.View ActiveView
		{
            get
            {
				return m_ActiveView;
            }
        }

        #endregion

        #endregion

        #region DELEGATES

        /// <summary>
        /// Switches the cursor of the whole form, not only of the image the mouse is over.
        /// </summary>
        void SetCursor(bool clickable)
        {
            if (clickable)
                this.Cursor = Cursors.Hand;
            else
                this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Same flow as button_Export_Click, fired by the export image in the results settings
        /// group.
        /// </summary>
        private void pictureBox_Export_Click(object sender, EventArgs e)
        {
            string exportFileName =  GetExportFileName();
            if ( !string.IsNullOrWhiteSpace(exportFileName) )
            {
                m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.ExportResultsToCSV, m_ActiveView, exportFileName);
				CalculationSetting.m_AutoExportLocationString = exportFileName;
            }
        }

        private void pictureBox_Export_MouseEnter(object sender, EventArgs e)
        {
            SetCursor(true);
        }

        private void pictureBox_Export_MouseLeave(object sender, EventArgs e)
        {
            SetCursor(false);
        }

        /// <summary>
        /// SetBackgroundImage runs after the toggle because it chooses the collapsed or expanded
        /// background from groupBox_ResultsSettings.Visible.
        /// </summary>
        private void resultsMetrics_pictureBox_Click(object sender, EventArgs e)
        {
            if (this.groupBox_ResultsSettings.Visible)
            {
                ShrinkForm();
            }
            else
            {
                GrowForm();
            }
            SetBackgroundImage();
        }

        private void ShrinkForm()
        {
            groupBox_ResultsSettings.Visible = false;
            // Height is measured from the bottom of the arrow image plus dialogBuffer; with the
            // arrow's bottom at 300 the collapsed form is 345 pixels high.
            Height = resultsMetrics_pictureBox.Bottom + dialogBuffer;
            resultsMetrics_pictureBox.Image = InsolationAnalysis.Properties.Resources.DownArrow;
        }

        private void GrowForm()
        {
            groupBox_ResultsSettings.Visible = true;
            // Expanded height adds the group's height; with the arrow's bottom at 300 and a 120
            // pixel group the form becomes 465 pixels high.
            Height = resultsMetrics_pictureBox.Bottom + groupBox_ResultsSettings.Height + dialogBuffer;
            resultsMetrics_pictureBox.Image = InsolationAnalysis.Properties.Resources.UpArrow;
        }

        private void resultsMetrics_pictureBox_MouseEnter(object sender, EventArgs e)
        {
            SetCursor(true);
        }

        private void resultsMetrics_pictureBox_MouseLeave(object sender, EventArgs e)
        {
            SetCursor(false);
        }

        #endregion
        #region METHODS

        /// <summary>
        /// Update local variables first, and then the results summary text 
        /// (the results summary text relies on local variables).
        /// </summary>
        public void UpdateResultsMetricsSummary()
        {
            // Copies the current combo texts into the fields first, because GetCalculationSetting
            // and UpdateResultsSettingsData work from the fields.
            dataTypeSelection = comboBox_Data.Text;
			unitSelection = comboBox_Units.Text;
			
			SetResultsSummaryText();
		}

        /// <summary>
        /// Enable the unit selection control, except for PV Energy payback(AVF) which must always SI units
        /// </summary>
        public void EnableUnitsSelection()
        {
            // Index 0 is the insolation study, whose units stay selectable; in the PV study only
            // the payback data type locks them.
            if (this.comboBox_AnalysisType.SelectedIndex == 0)
            {
                comboBox_Units.Enabled = true;
            }
            else
            {
                if (comboBox_Data.Text == Properties.Resources.PaybackAVFType)
                {
                    comboBox_Units.Enabled = false;
                }
                else
                {
                   comboBox_Units.Enabled = true; 
                }
            }
        }
        
        /// <summary>
        /// Auto-change the display style based on the chosen type of data.
        /// </summary>
        public void AutoChangeAnalysisDisplayStyle()
        {
			// PV data types get their own styles, and cumulative insolation in PV mode gets the PV
			// default. Otherwise the default solar style is restored only when the current style
			// is a PV one, None, or a lighting or LEED style, so any other style the user chose
			// stays. SetAnalysisDisplayStyle ignores styles missing from the list.
			if (comboBox_Data.Text == Properties.Resources.PaybackAVFType)
			{
				SetAnalysisDisplayStyle(Properties.Resources.AVFStyle_SolarAnalysisPVPayback);
			}
			else if (comboBox_Data.Text == Properties.Resources.PVEnergyAVFType)
			{
				SetAnalysisDisplayStyle(Properties.Resources.AVFStyle_SolarAnalysisPVEnergy);
			}
			else if (comboBox_Data.Text == Properties.Resources.CumulativeInsolationLabel && comboBox_AnalysisType.SelectedIndex == 1)
			{
				SetAnalysisDisplayStyle(Properties.Resources.AVFStyle_SolarAnalysisPVDefault);
			}
			else if	(
						comboBox_Style.Text == Properties.Resources.AVFStyle_SolarAnalysisPVPayback
						|| comboBox_Style.Text == Properties.Resources.AVFStyle_SolarAnalysisPVEnergy
						|| comboBox_Style.Text == Properties.Resources.AVFStyle_SolarAnalysisPVDefault
						|| comboBox_Style.Text == Properties.Resources.StyleNone
                        || comboBox_Style.Text.StartsWith(Properties.Resources.AVFStyleLightingAnalysisPrefix)
                        || comboBox_Style.Text.StartsWith(Properties.Resources.AVFStyleLEEDv4Prefix)
                        || comboBox_Style.Text.StartsWith(Properties.Resources.AVFStyleLEED2009Prefix)
					)
			{
				SetAnalysisDisplayStyle(Properties.Resources.AVFStyle_SolarAnalysisDefault);
			}
        }

        /// <summary>
        /// Update the data, unit and display style combo boxes.
        /// </summary>
        public void UpdateResultsSettingsData(InsolationAnalysisModel model)
        {
            // Refills the data, unit and style boxes with each box's handler detached, so none of
            // these assignments raises a ChangeData, ChangeUnit or SelectDisplayStyle task. Data
            // and units are only refreshed when the view has a memory model; the style list is
            // rebuilt in every case.
            UIMemoryModel memoryModel = m_Model.UIMemoryModelMgr.GetMemoryModelForView(m_ActiveView);
			if (memoryModel != null)
			{
				comboBox_Data.SelectedIndexChanged -= new System.EventHandler(this.comboBox_Data_SelectedIndexChanged);
				if (this.comboBox_AnalysisType.SelectedIndex == 0)
				{
					// dataTypeSelection must be a key of the string-to-enum map for the current
					// study type; the round trip from text to enum to text puts the mapped string
					// into the box.
					comboBox_Data.Text = DisplayEnumUtility.DataEnumToStringMap[DisplayEnumUtility.DataStringToEnumMap[dataTypeSelection]];
				}
				else
				{
					comboBox_Data.Text = DisplayEnumUtility.PVDataEnumToStringMap[DisplayEnumUtility.PVDataStringToEnumMap[dataTypeSelection]];
				}
				comboBox_Data.SelectedIndexChanged += new System.EventHandler(this.comboBox_Data_SelectedIndexChanged);

				comboBox_Units.SelectedIndexChanged -= new System.EventHandler(this.comboBox_Units_SelectedIndexChanged);
				// Units come from the stored setting, not from unitSelection.
				comboBox_Units.Text = DisplayEnumUtility.UnitEnumToStringMap[memoryModel.CalcSetting.ResultUnits];
				comboBox_Units.SelectedIndexChanged += new System.EventHandler(this.comboBox_Units_SelectedIndexChanged);
			}
			
			comboBox_Style.SelectedIndexChanged -= new System.EventHandler(this.comboBox_Style_SelectedIndexChanged);
			// The list is rebuilt from the document on each call: None first, then every analysis
			// display style whose name contains none of the lighting or LEED prefixes.
			comboBox_Style.Items.Clear();
			comboBox_Style.Items.Add(Properties.Resources.StyleNone);
            
            FilteredElementCollector collector = new FilteredElementCollector(m_UIApp.ActiveUIDocument.Document);
            collector = collector.OfCategory(BuiltInCategory.OST_AnalysisDisplayStyle);
            // Skip the lighting and LEED analysis display styles
            foreach (Element q in collector)
            {
                if (   !q.Name.Contains(Properties.Resources.AVFStyleLightingAnalysisPrefix) 
                    && !q.Name.Contains(Properties.Resources.AVFStyleLEEDv4Prefix) 
                    && !q.Name.Contains(Properties.Resources.AVFStyleLEED2009Prefix))
                    comboBox_Style.Items.Add(q.Name);
            }

			// The view's current style is shown when its element exists; otherwise the box shows
			// None.
			string style = Properties.Resources.StyleNone;
            ElementId id = m_ActiveView.AnalysisDisplayStyleId;
            Element element = m_UIApp.ActiveUIDocument.Document.GetElement(id);
            if (element != null)
            {
				style = element.Name;
			}
			
			comboBox_Style.Text = style;
			comboBox_Style.SelectedIndexChanged += new System.EventHandler(this.comboBox_Style_SelectedIndexChanged);
		}       
        
        /// <summary>
        /// Set the area and energy cost labels based on the averaged results.
        /// </summary>
		public void SetResultsSummaryText()
        {
			// Chooses labels by study type and by whether the view has results. Insolation shows
			// the study settings plus either averages or an empty state; PV shows energy, savings,
			// offset and payback when results exist, and the study settings otherwise. Any other
			// index, such as -1 before a selection, leaves the labels unchanged.
			bool areResultsAvailable = ResultsUtil.AreResultsAvailable(m_ActiveView);
			
			if (this.comboBox_AnalysisType.SelectedIndex == 0)
			{
				label_Title2.Text = Properties.Resources.StudySettingsLabel;
				SetCustomStudySettings();
				if (areResultsAvailable)
				{
					SetCustomResultsData();
				}
				else
				{
					SetNoCustomResults();
				}
			}
			else if (this.comboBox_AnalysisType.SelectedIndex == 1)
			{
				label_Title_1.Text = Properties.Resources.PVEnergyProductionLabel;
				if (areResultsAvailable)
				{
					label_Title2.Text = Properties.Resources.BuildingEnergyOffsetLabel;
					SetPVEnergyResults();
				}
				else
				{
					SetPVEnergyProductionNoResults();
					SetCustomStudySettings();
				}
			}
		}

		/// <summary>
		/// Passing -1 makes SetAreaSelectedText compute the selected face area instead of showing a
		/// given panel area.
		/// </summary>
		private void SetCustomStudySettings()
		{
			label_Title2.Text = Properties.Resources.StudySettingsLabel;
			SetAreaSelectedText(-1, false);
			SetSunSettingsText();
		}

		/// <summary>
		/// A negative area is a sentinel: the summed selected face area is shown with the selected
		/// suffix. A given area, from SetPVBuildingOffsetResults, is shown with the PV panel
		/// suffix. The labels are made visible first, even if no memory model exists and no text is
		/// written.
		/// </summary>
		private void SetAreaSelectedText(double area = -1, bool forceM2 = false)
		{
			label_UpdateForResults2.Visible = false;
			label_Results2.Visible = true;
			label_CustomAreaSelected.Visible = true;
			UIMemoryModel uiMemoryModel = m_Model.UIMemoryModelMgr.GetMemoryModelForView(m_ActiveView);
			if (uiMemoryModel != null)
			{
				string selectedLabel = Properties.Resources.PVPanelAreaLabel;
				if (area < 0)
				{
					area = GetSelectedFaceArea(uiMemoryModel);
					selectedLabel = Properties.Resources.SelectedLabel;
				}
				// N0 formats without decimals and with group separators; for example 1234.6
				// becomes 1,235 in an English culture.
				this.label_Results2.Text = String.Format("{0:N0}", area);
				// The unit label is moved to start where the number ends, because the number's
				// width changes with its value.
				this.label_CustomAreaSelected.Left = this.label_Results2.Right;
				if (!forceM2)
				{
					// Index 2 of the unit list is IP and shows square feet; any other unit index
					// shows square metres.
					if (this.comboBox_Units.SelectedIndex == 2) // IP
					{
						this.label_CustomAreaSelected.Text = Properties.Resources.FeetSquared;
					}
					else
					{
						this.label_CustomAreaSelected.Text = Properties.Resources.MetersSquared;
					}
				}
				else // always SI in the payback AVF case
				{
					this.label_CustomAreaSelected.Text = Properties.Resources.MetersSquared;
				}
				this.label_CustomAreaSelected.Text += selectedLabel;
			}
		}

		private void SetSunSettingsText()
		{
			this.label_CustomSunSettings.Visible = true;
			UIMemoryModel uiMemoryModel = m_Model.UIMemoryModelMgr.GetMemoryModelForView(m_ActiveView);
			if (uiMemoryModel != null)
			{
				// The text comes from GetDateTimeString, which prefers the view's live sun
				// settings over the stored setting.
				this.label_CustomSunSettings.Text = GetDateTimeString(uiMemoryModel.CalcSetting);
			}
		}

        /// <summary>
        /// Set the display style to the desired style (if it's available,
        /// otherwise just set it to "none").
        /// </summary>
        /// <param name="style">Style we want to set.</param>
		private void SetAnalysisDisplayStyle(string style)
		{
			// Setting Text to an item in the list changes the selection, which runs
			// comboBox_Style_SelectedIndexChanged and raises SelectDisplayStyle. A style not in
			// the list is ignored and the current one stays.
			if (this.comboBox_Style.Text.CompareTo(style) != 0)
			{
				if (comboBox_Style.Items.Contains(style))
				{
					this.comboBox_Style.Text = style;
				}
			}
		}

		/// <summary>
		/// Set the results summary texts to the average results and unit.
		/// </summary>
		private void SetCustomResultsData()
		{
			// CalculateAverageFaceValues fills cumulative, area and average; if it fails the empty
			// state is shown instead. Values under 10 get two decimals, so 0.456 shows as 0.46,
			// while 1234.5 shows as 1,235.
			label_UpdateForResults.Visible = false;
			double area, cumulative, average;
			if (ResultsUtil.CalculateAverageFaceValues(
				m_ActiveView, out cumulative, out area, out average))
			{
				SetLabelVisibilityForResults1(true);
				string formatString = "{0:N0}";
				if (average < 10)
				{
					formatString = "{0:N2}";
				}
				this.label_Results1_Main.Text = String.Format(formatString, average);
				string displayUnits, resultsUnits;
				// GetDisplayUnits gives the shortened label for the average and the full label for
				// the cumulative value.
				GetDisplayUnits(out displayUnits, out resultsUnits);
				this.label_Results1_MainSupplemental.Text = displayUnits;
				this.label_Results1_MainSupplemental.Left = this.label_Results1_Main.Right;
				// The title follows the measurement the spatial field manager currently shows; the
				// cast needs that index to line up with EnumResultAccumulator, and any other value
				// leaves the previous title.
				SpatialFieldManager sfm = SpatialFieldManager.GetSpatialFieldManager(m_ActiveView);
				if (sfm != null)
				{
					switch ((EnumResultAccumulator)sfm.CurrentMeasurement)
					{
						case EnumResultAccumulator.PEAK:
							this.label_Title_1.Text = Properties.Resources.PeakInsolationLabel;
							break;
						case EnumResultAccumulator.CUMULATIVE:
							this.label_Title_1.Text = Properties.Resources.CumulativeInsolationLabel;
							break;
						case EnumResultAccumulator.AVERAGE:
							this.label_Title_1.Text = Properties.Resources.AverageInsolationLabel;
							break;
					}
				}
				formatString = "{0:N0}";
				if (cumulative < 10)
				{
					formatString = "{0:N2}";
				}
				this.label_Results1_SubText.Text = String.Format(formatString, cumulative);
				this.label_Results1_SubTextSupplemental.Text = resultsUnits;
				this.label_Results1_SubTextSupplemental.Left = this.label_Results1_SubText.Right;
			}
			else
			{
				SetNoCustomResults();
			}
		}
		
		private void SetNoCustomResults()
		{
			SetLabelVisibilityForResults1(false);
			this.label_Title_1.Text = Properties.Resources.Insolation;
		}

		private void SetPVEnergyProductionNoResults()
		{
			SetLabelVisibilityForResults1(false);
		}

		/// <summary>
		/// Averages are requested in watt-hours. The annual insolation is scaled by the chosen
		/// panel's efficiency to get energy, then multiplied by energyCost for the savings: 1,200
		/// with a PercentEfficiency of 0.16 gives 192, and at 0.15 per unit the savings are 28.8.
		/// Energy and panel area then feed the offset line, and payback feeds the payback line.
		/// </summary>
		private void SetPVEnergyResults() 
		{
			SetLabelVisibilityForResults1(true);
			double annualInsolation, payback, panelArea;
			PVPanel panel = ResultsUtil.GetPanel(panelType);
			if (ResultsUtil.CalculatePVAverageFaceValues(
				m_ActiveView, EnumResultUnits.WATTHOUR, 
				out annualInsolation, out payback, out panelArea))
			{
				SetLabelVisibilityForResults1(true);
				double averageEnergy = annualInsolation;
				averageEnergy = averageEnergy * panel.PercentEfficiency;
				string formatString = "{0:N0}";
				if (averageEnergy < 10)
				{
					formatString = "{0:N2}";
				}
				this.label_Results1_Main.Text = String.Format(formatString, averageEnergy);
				string unitsKW = Properties.Resources.UnitsKWH;
				this.label_Results1_MainSupplemental.Text = unitsKW + Properties.Resources.PerYear;
				this.label_Results1_MainSupplemental.Left = this.label_Results1_Main.Right;

				// Building Energy Cost
				// Annual total kWh energy * kWh cost rate = estimated annual energy savings
				double costPerkWH = energyCost;
				double energySavings = averageEnergy * costPerkWH;
				// The savings value is placed through a resource format string; the unit label
				// next to it is hidden for this study.
				this.label_Results1_SubText.Text = string.Format(Properties.Resources.EnergySavings, energySavings);
				this.label_Results1_SubTextSupplemental.Visible = false;
				
				SetPVBuildingOffsetResults(averageEnergy, panelArea);
				SetSystemPaybackResults(payback);
			}
			else
			{
				SetPVEnergyProductionNoResults();
				SetCustomStudySettings();
			}		
		}

		/// <summary>
		/// The building's yearly energy is either entered directly (TOTALENERGY) or derived as EUI
		/// times building area; values at or below 0.001 count as not entered. For example EUI 100
		/// over an area of 2,000 gives 200,000, and 50,000 of PV energy gives an offset of 25
		/// percent.
		/// </summary>
		private void SetPVBuildingOffsetResults(double totalPVEnergy, double panelArea)
		{
			double energy = 0.0;
			if (buildingEnergySelection == EBuildingEnergy.TOTALENERGY && buildingEnergy > 0.001)
			{
				energy = buildingEnergy;
			}
			else if (buildingEnergySelection == EBuildingEnergy.EUI && buildingEnergy > 0.001 && buildingArea > 0.001)
			{
				energy = buildingEnergy * buildingArea;
			}
			if (energy > 0)
			{
				label_UpdateForResults2.Visible = false;
				label_Results2.Visible = true;
				label_CustomAreaSelected.Visible = true;
			
				double offset = totalPVEnergy / energy * 100;
				this.label_Results2.Text = string.Format(InsolationAnalysis.Properties.Resources.RoundedPercentage, offset);
				this.label_CustomAreaSelected.Left = this.label_Results2.Right;
				this.label_CustomAreaSelected.Text = string.Format(Properties.Resources.EnergyOffsetLabel, energy, Properties.Resources.KiloWattsPerYearLabel);
			}
			else
			{
				if (this.comboBox_Units.SelectedIndex == 2) // IP
				{
					// For IP the area is divided by Ft2ToM2, the factor GetSelectedFaceArea
					// multiplies by for SI, so the number matches the square-feet label.
					panelArea = panelArea / DisplayEnumUtility.Ft2ToM2;
				}
				SetAreaSelectedText(panelArea, false);
			}
		}

		/// <summary>
		/// A negative payback means no point met the payback filter; zero or more is shown as
		/// years. This reuses the label that shows the sun settings in the insolation study.
		/// </summary>
		private void SetSystemPaybackResults(double payback)
		{
			this.label_CustomSunSettings.Visible = true;
			if (payback >= 0)
			{
				this.label_CustomSunSettings.Text = string.Format(Properties.Resources.YearsToPaybackSystemCostsLabel, payback);
			}
			else
			{
				this.label_CustomSunSettings.Text = Properties.Resources.NoPointsMeetPaybackFilterMessage;
			}
		}
		
		/// <summary>
		/// Shows either the first results block or its placeholder label, never both.
		/// </summary>
		private void SetLabelVisibilityForResults1(bool resultsExist)
		{
			this.label_UpdateForResults.Visible = !resultsExist;
			this.label_Results1_Main.Visible = resultsExist;
			this.label_Results1_MainSupplemental.Visible = resultsExist;
			this.label_Results1_SubText.Visible = resultsExist;
			// // we dont want "0 J"
			this.label_Results1_SubTextSupplemental.Visible = resultsExist && this.comboBox_AnalysisType.SelectedIndex == (int)EAnalysisType.Insolation;
		}

		/// <summary>
		/// Only ClearResults calls this; the other paths make these labels visible one by one.
		/// </summary>
		private void SetLabelVisibilityForResults2(bool visible)
		{
			this.label_UpdateForResults2.Visible = !visible;
			this.label_Results2.Visible = visible;
			this.label_CustomAreaSelected.Visible = visible;
			this.label_CustomSunSettings.Visible = visible;
		}

		/// <summary>
		/// Reads the selected unit item, so comboBox_Units must have a selection or ToString is
		/// called on null.
		/// </summary>
		private void GetDisplayUnits(out string insolationUnitString, out string absoluteInsolationUnitString)
		{
			insolationUnitString = "";
			absoluteInsolationUnitString = "";
			
			// Find units text for insolation data.
			absoluteInsolationUnitString = this.comboBox_Units.SelectedItem.ToString();
			int loc = absoluteInsolationUnitString.IndexOf('/');
				
			// The part before the first slash labels the average and the full text labels the
			// cumulative value, so "A/B" gives "A"; a text with no slash labels both.
			insolationUnitString = loc < 0 ? absoluteInsolationUnitString : absoluteInsolationUnitString.Substring(0, loc);
		}

		/// <summary>
		/// Runs once from the Load handler, after the fields are filled.
		/// </summary>
		private void InitResultSettings()
		{
			UpdateResultsSettingsData(m_Model);
		}
		
		/// <summary>
		/// Opening face selection is left to the SelectSurfaces task.
		/// </summary>
		private void button_SurfaceSelection_Click(object sender, EventArgs e)
		{
			m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.SelectSurfaces);
		}

		/// <summary>
		/// This method is dedicated for supporting ExternalEvent
		/// </summary>
		public void InvokeSurfaceSelectionDialog()
		{
			// The selection form is shared and shown only when its GetShowDialog returns true;
			// making this form its Owner keeps it above this dialog.
			FormSurfaceSelection surface_selection_form = Singleton< FormSurfaceSelection>.GetInstance();
			if (surface_selection_form.GetShowDialog())
			{
				surface_selection_form.Owner = this;
				surface_selection_form.Show();
			}
		}

        private void selectionSet_comboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
			// The memory model is read before any task is queued, so the comparison at the end
			// uses the setting stored before this change.
			UIMemoryModel memoryModel = m_Model.UIMemoryModelMgr.GetMemoryModelForView(this.ActiveView);
			// Index 0 asks the user to pick faces, 2 selects all mass faces, and 1 selects roofs
			// only when detail surfaces are enabled.
			if (this.selectionSet_comboBox.SelectedIndex == 0)
            {
				m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.SelectSurfaces);
            }            
            else if (this.selectionSet_comboBox.SelectedIndex == 1)
            {
                if (Properties.User.Default.IncludeDetailSurfaces)
                {
                    m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.SelectRoofSurfaces);
                }
                else
                {
                    TaskDialog td = new TaskDialog(Properties.Resources.Title);
                    td.TitleAutoPrefix = false;
                    td.MainInstruction = Properties.Resources.RoofSurfacesIfNoDetailedGeom;
					td.Show();
					// Without detail surfaces the roof choice is refused and the box returns to
					// the stored choice, with Mass going back to 2 and everything else to 0. The
					// handler is still attached, so this assignment re-enters it and raises the
					// task for the restored index.
					if (memoryModel != null)
					{
						switch (memoryModel.CalcSetting.SurfaceSelection)
						{
							case ESurfaceSelection.User:
								this.selectionSet_comboBox.SelectedIndex = 0;
								break;
							case ESurfaceSelection.Mass:
								this.selectionSet_comboBox.SelectedIndex = 2;
								break;
							default:
								this.selectionSet_comboBox.SelectedIndex = 0;
								break;
						}
					}
                }
            }
            else if (this.selectionSet_comboBox.SelectedIndex == 2)
            {
				m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.SelectAllMassFaces, this.ActiveView);
            }
			
			// save user settings if settings are changed
			if (memoryModel != null && (int)memoryModel.CalcSetting.SurfaceSelection != this.selectionSet_comboBox.SelectedIndex)
			{
				m_Model.SaveCalculationSettingToLastInsolationSupportedView(false);
			}
        }

		private void button_StudySettings_Click(object sender, EventArgs e)
		{
			m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.InvokeStudySettings);
		}

		private void SetVersionInfo()
		{
			// Shows the assembly version with a leading v, for example v2.1.0.5.
			AssemblyName assemblyName = Assembly.GetExecutingAssembly().GetName();
			this.versionLabel.Text = "v" + assemblyName.Version.ToString();
		}

		/// <summary>
		/// EnableUnitsSelection runs after SetResultsTypes because it reads comboBox_Data.Text from
		/// the new list. clearViewResults, set by UpdateInsolationDialog before it changes this
		/// index, decides whether results are refreshed, and the save happens only when the index
		/// differs from the stored setting.
		/// </summary>
		private void comboBox_AnalysisType_SelectedIndexChanged(object sender, EventArgs e)
		{
			SetBackgroundImage();
			SetResultsSummaryText();
			SetResultsTypes();
			EnableUnitsSelection();
			if (clearViewResults)
			{
				// Called on the model directly, not through an external event task as the trackbar
				// path does.
				m_Model.UpdateAnalysisResultsIfRequired(ActiveView, false);
			}

			// save user settings if settings are changed
			UIMemoryModel memoryModel = m_Model.UIMemoryModelMgr.GetMemoryModelForView(m_ActiveView);
			if (memoryModel != null && (int)memoryModel.CalcSetting.AnalysisType != this.comboBox_AnalysisType.SelectedIndex)
			{
				m_Model.SaveCalculationSettingToLastInsolationSupportedView(false);
			}
		}

		/// <summary>
		/// Four backgrounds cover the two study types times collapsed or expanded; the info image
		/// is shown only for the PV study.
		/// </summary>
		private void SetBackgroundImage()
		{
			if (this.comboBox_AnalysisType.SelectedIndex == 0)
			{
				this.pictureBox_Info.Visible = false;
				if (!this.groupBox_ResultsSettings.Visible)
				{
					this.BackgroundImage = Properties.Resources.BackgroundF2_CustomCol;
				}
				else
				{
					this.BackgroundImage = Properties.Resources.BackgroundF2_CustomExp;
				}
			}
			else
			{
				this.pictureBox_Info.Visible = true;
				if (!this.groupBox_ResultsSettings.Visible)
				{
					this.BackgroundImage = Properties.Resources.BackgroundF2_PVEnergyCol;
				}
				else
				{
					this.BackgroundImage = Properties.Resources.BackgroundF2_PVEnergyExp;
				}
			}
		}

		/// <summary>
		/// Rebinding DataSource replaces the list and selects its first item; with the handler
		/// detached no ChangeData task is raised, but dataTypeSelection is updated to that item so
		/// later enum lookups use a string from the active list.
		/// </summary>
		private void SetResultsTypes()
		{
			comboBox_Data.SelectedIndexChanged -= new System.EventHandler(this.comboBox_Data_SelectedIndexChanged);
			if (this.comboBox_AnalysisType.SelectedIndex == 0)
			{
				comboBox_Data.DataSource = DisplayEnumUtility.GetDataEnumStrings();
			}
			else
			{
				comboBox_Data.DataSource = DisplayEnumUtility.GetPVDataEnumStrings();
			}
			dataTypeSelection = comboBox_Data.Text;
			comboBox_Data.SelectedIndexChanged += new System.EventHandler(this.comboBox_Data_SelectedIndexChanged);
		}

		private void comboBox_Units_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The unit change is applied by the ChangeUnit task, which receives the new unit text.
			m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.ChangeUnit, comboBox_Units.Text);
		}

		private void comboBox_Style_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Both the index and the text are sent; index 0 is the None entry that
			// UpdateResultsSettingsData adds first.
			m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.SelectDisplayStyle, comboBox_Style.SelectedIndex, comboBox_Style.Text);
		}

		private void pictureBox_Export_MouseHover(object sender, EventArgs e)
		{
			m_ToolTip.SetToolTip(this.pictureBox_Export, Properties.Resources.TooltipExport);
		}

		private void comboBox_Data_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Updates the field first so GetCalculationSetting sees the new type, then sends the
			// data and unit texts together.
			dataTypeSelection = comboBox_Data.Text;
			m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.ChangeData, comboBox_Data.Text, comboBox_Units.Text);
		}

		private void pictureBox_Info_MouseHover(object sender, EventArgs e)
		{
			// Placeholder {0} receives the payback limit, {1} the coverage, {2} the energy cost
			// and {3} the escalation.
			string tooltipText = string.Format(Properties.Resources.TooltipPVSummaryInfo, paybackLimit, coverage, energyCost, escalation);
			m_ToolTip.SetToolTip(this.pictureBox_Info, tooltipText);
		}

		private void label_Results1_Main_MouseHover(object sender, EventArgs e)
		{
			ShowPVTooltip(this.label_Results1_Main, Properties.Resources.TooltipPVEnergyProduction);
		}

		private void label_Results1_SubText_MouseHover(object sender, EventArgs e)
		{
			ShowPVTooltip(this.label_Results1_SubText, Properties.Resources.TooltipPVEnergySavings);
		}

		private void label_Results2_MouseHover(object sender, EventArgs e)
		{
			ShowPVTooltip(this.label_Results2, Properties.Resources.TooltipPVBuildingEnergy);
		}

		private void label_CustomSunSettings_MouseHover(object sender, EventArgs e)
		{
			ShowPVTooltip(this.label_CustomSunSettings, Properties.Resources.TooltipPVSystemPayback);
		}

		/// <summary>
		/// Tooltips of the result labels are only shown for the PV energy production analysis.
		/// </summary>
		private void ShowPVTooltip(System.Windows.Forms.Control control, string tooltip)
		{
			// In insolation mode no tooltip is set, but a tooltip set earlier in PV mode stays on
			// the control.
			if (this.comboBox_AnalysisType.SelectedIndex == 1)
			{
				m_ToolTip.SetToolTip(control, tooltip);
			}
		}

        #endregion
        #region DATA

        /// <summary>
        /// Display text of the chosen data type, not an enum; it must be a key of
        /// DataStringToEnumMap or PVDataStringToEnumMap, depending on the study type.
        /// </summary>
        private string dataTypeSelection;
        /// <summary>
        /// Display text of the units, turned into an enum through UnitStringToEnumMap in
        /// GetCalculationSetting.
        /// </summary>
        private string unitSelection;
        /// <summary>
        /// Analysis grid complexity, 50 by default, passed to and read back from the study settings
        /// form.
        /// </summary>
        private int complexityValue;
        private EBuildingArea buildingAreaSelection;
		private EAnalysisPeriod analysisPeriod;
        private double buildingArea;
        private EBuildingEnergy buildingEnergySelection;
        /// <summary>
        /// Meaning depends on buildingEnergySelection: a total yearly energy, or an EUI that is
        /// multiplied by buildingArea.
        /// </summary>
        private double buildingEnergy;
        private double energyCost;
        private double escalation;
        private string panelType;
        private int coverage;
		private int paybackLimit;
        /// <summary>
        /// Set by UpdateInsolationDialog and read when the analysis type changes, to decide whether
        /// existing results are refreshed.
        /// </summary>
        private bool clearViewResults = true;
		/// <summary>
		/// Cleared after the first warn-only sun settings warning, so that warning appears once per
		/// form object.
		/// </summary>
		private bool warnSunSettings = true;
        /// <summary>
        /// Copied into the view's memory model by UpdateUIMemoryModel and cleared, together with
        /// every model's flag, by CancelFaceSelection.
        /// </summary>
        private bool m_bIsInSelectionMode;
		private Autodesk.Revit.ApplicationServices.Application m_App;
        private Autodesk.Revit.UI.UIApplication m_UIApp;
		private InsolationAnalysisModel m_Model;
		private View m_ActiveView;
		/// <summary>
		/// Handed to the study settings form; it is set only through SetCalculationPtDistTable and
		/// stays null until then.
		/// </summary>
		private Dictionary<int, double> m_calculationPtDistTable;
		private System.Windows.Forms.ToolTip m_ToolTip = new System.Windows.Forms.ToolTip();
		/// <summary>
		/// Pixels added below the last visible element whenever the form is resized by ShrinkForm
		/// or GrowForm.
		/// </summary>
		private static int dialogBuffer = 45;
        #endregion
		#region METHODS
		
		#region HELPER METHODS

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes the component container only when called from Dispose(), then lets the base
        /// form release its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates every control, applies localized resources and wires the event handlers, with
        /// layout suspended until the end. The analysis type list gets two items, indexes 0 and 1,
        /// which the rest of the class treats as insolation and PV energy.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_Insolation));
            this.button_Close = new System.Windows.Forms.Button();
            this.button_Analyze = new System.Windows.Forms.Button();
            this.button_SpecifySunPosition = new System.Windows.Forms.Button();
            this.label_CalculationTimeEstimate = new System.Windows.Forms.Label();
            this.analysisTypeLabel = new System.Windows.Forms.Label();
            this.comboBox_AnalysisType = new System.Windows.Forms.ComboBox();
            this.groupBox_AnalysisSettings = new System.Windows.Forms.GroupBox();
            this.pictureBox_Info = new System.Windows.Forms.PictureBox();
            this.label_Results1_SubTextSupplemental = new System.Windows.Forms.Label();
            this.label_Results1_MainSupplemental = new System.Windows.Forms.Label();
            this.label_Results1_SubText = new System.Windows.Forms.Label();
            this.label_UpdateForResults = new System.Windows.Forms.Label();
            this.label_Results1_Main = new System.Windows.Forms.Label();
            this.label_CustomSunSettings = new System.Windows.Forms.Label();
            this.label_UpdateForResults2 = new System.Windows.Forms.Label();
            this.label_CustomAreaSelected = new System.Windows.Forms.Label();
            this.label_Results2 = new System.Windows.Forms.Label();
            this.label_Title2 = new System.Windows.Forms.Label();
            this.label_Title_1 = new System.Windows.Forms.Label();
            this.button_AnalysisGrid = new System.Windows.Forms.Button();
            this.resultsMetrics_pictureBox = new System.Windows.Forms.PictureBox();
            this.progressBar_Analysis = new System.Windows.Forms.ProgressBar();
            this.selectionSet_comboBox = new System.Windows.Forms.ComboBox();
            this.button_SurfaceSelection = new System.Windows.Forms.Button();
            this.label_Surfaces = new System.Windows.Forms.Label();
            this.button_StudySettings = new System.Windows.Forms.Button();
            this.groupBox_ResultsSettings = new System.Windows.Forms.GroupBox();
            this.pictureBox_Export = new System.Windows.Forms.PictureBox();
            this.comboBox_ExportType = new System.Windows.Forms.ComboBox();
            this.label_Export = new System.Windows.Forms.Label();
            this.comboBox_Data = new System.Windows.Forms.ComboBox();
            this.label_Data = new System.Windows.Forms.Label();
            this.comboBox_Units = new System.Windows.Forms.ComboBox();
            this.button_SpecifyPresentationStyle = new System.Windows.Forms.Button();
            this.label_Style = new System.Windows.Forms.Label();
            this.comboBox_Style = new System.Windows.Forms.ComboBox();
            this.versionLabel = new System.Windows.Forms.Label();
            this.groupBox_AnalysisSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Info)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.resultsMetrics_pictureBox)).BeginInit();
            this.groupBox_ResultsSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Export)).BeginInit();
            this.SuspendLayout();
            // 
            // button_Close
            // 
            resources.ApplyResources(this.button_Close, "button_Close");
            this.button_Close.Name = "button_Close";
            this.button_Close.UseVisualStyleBackColor = true;
            this.button_Close.Click += new System.EventHandler(this.button_Close_Click);
            // 
            // button_Analyze
            // 
            resources.ApplyResources(this.button_Analyze, "button_Analyze");
            this.button_Analyze.Name = "button_Analyze";
            this.button_Analyze.UseVisualStyleBackColor = true;
            this.button_Analyze.Click += new System.EventHandler(this.button_Analyze_Click);
            // 
            // button_SpecifySunPosition
            // 
            resources.ApplyResources(this.button_SpecifySunPosition, "button_SpecifySunPosition");
            this.button_SpecifySunPosition.Name = "button_SpecifySunPosition";
            this.button_SpecifySunPosition.UseVisualStyleBackColor = true;
            this.button_SpecifySunPosition.Click += new System.EventHandler(this.button_SpecifySunPosition_Click);
            // 
            // label_CalculationTimeEstimate
            // 
            resources.ApplyResources(this.label_CalculationTimeEstimate, "label_CalculationTimeEstimate");
            this.label_CalculationTimeEstimate.Name = "label_CalculationTimeEstimate";
            // 
            // analysisTypeLabel
            // 
            resources.ApplyResources(this.analysisTypeLabel, "analysisTypeLabel");
            this.analysisTypeLabel.Name = "analysisTypeLabel";
            // 
            // comboBox_AnalysisType
            // 
            this.comboBox_AnalysisType.FormattingEnabled = true;
            this.comboBox_AnalysisType.Items.AddRange(new object[] {
            resources.GetString("comboBox_AnalysisType.Items"),
            resources.GetString("comboBox_AnalysisType.Items1")});
            resources.ApplyResources(this.comboBox_AnalysisType, "comboBox_AnalysisType");
            this.comboBox_AnalysisType.Name = "comboBox_AnalysisType";
            this.comboBox_AnalysisType.SelectedIndexChanged += new System.EventHandler(this.comboBox_AnalysisType_SelectedIndexChanged);
            // 
            // groupBox_AnalysisSettings
            // 
            this.groupBox_AnalysisSettings.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.groupBox_AnalysisSettings, "groupBox_AnalysisSettings");
            this.groupBox_AnalysisSettings.Controls.Add(this.pictureBox_Info);
            this.groupBox_AnalysisSettings.Controls.Add(this.label_Results1_SubTextSupplemental);
            this.groupBox_AnalysisSettings.Controls.Add(this.label_Results1_MainSupplemental);
            this.groupBox_AnalysisSettings.Controls.Add(this.label_Results1_SubText);
            this.groupBox_AnalysisSettings.Controls.Add(this.label_UpdateForResults);
            this.groupBox_AnalysisSettings.Controls.Add(this.label_Results1_Main);
            this.groupBox_AnalysisSettings.Controls.Add(this.label_CustomSunSettings);
            this.groupBox_AnalysisSettings.Controls.Add(this.label_UpdateForResults2);
            this.groupBox_AnalysisSettings.Controls.Add(this.label_CustomAreaSelected);
            this.groupBox_AnalysisSettings.Controls.Add(this.label_Results2);
            this.groupBox_AnalysisSettings.Controls.Add(this.label_Title2);
            this.groupBox_AnalysisSettings.Controls.Add(this.label_Title_1);
            this.groupBox_AnalysisSettings.Controls.Add(this.button_SpecifySunPosition);
            this.groupBox_AnalysisSettings.Controls.Add(this.button_AnalysisGrid);
            this.groupBox_AnalysisSettings.Name = "groupBox_AnalysisSettings";
            this.groupBox_AnalysisSettings.TabStop = false;
            // 
            // pictureBox_Info
            // 
            resources.ApplyResources(this.pictureBox_Info, "pictureBox_Info");
            this.pictureBox_Info.Image = Properties.Resources.InfoButton;
            this.pictureBox_Info.Name = "pictureBox_Info";
            this.pictureBox_Info.TabStop = false;
            this.pictureBox_Info.MouseHover += new System.EventHandler(this.pictureBox_Info_MouseHover);
            // 
            // label_Results1_SubTextSupplemental
            // 
            resources.ApplyResources(this.label_Results1_SubTextSupplemental, "label_Results1_SubTextSupplemental");
            this.label_Results1_SubTextSupplemental.Name = "label_Results1_SubTextSupplemental";
            // 
            // label_Results1_MainSupplemental
            // 
            resources.ApplyResources(this.label_Results1_MainSupplemental, "label_Results1_MainSupplemental");
            this.label_Results1_MainSupplemental.Name = "label_Results1_MainSupplemental";
            // 
            // label_Results1_SubText
            // 
            resources.ApplyResources(this.label_Results1_SubText, "label_Results1_SubText");
            this.label_Results1_SubText.Name = "label_Results1_SubText";
            this.label_Results1_SubText.MouseHover += new System.EventHandler(this.label_Results1_SubText_MouseHover);
            // 
            // label_UpdateForResults
            // 
            resources.ApplyResources(this.label_UpdateForResults, "label_UpdateForResults");
            this.label_UpdateForResults.Name = "label_UpdateForResults";
            // 
            // label_Results1_Main
            // 
            resources.ApplyResources(this.label_Results1_Main, "label_Results1_Main");
            this.label_Results1_Main.Name = "label_Results1_Main";
            this.label_Results1_Main.MouseHover += new System.EventHandler(this.label_Results1_Main_MouseHover);
            // 
            // label_CustomSunSettings
            // 
            resources.ApplyResources(this.label_CustomSunSettings, "label_CustomSunSettings");
            this.label_CustomSunSettings.Name = "label_CustomSunSettings";
            this.label_CustomSunSettings.MouseHover += new System.EventHandler(this.label_CustomSunSettings_MouseHover);
            // 
            // label_UpdateForResults2
            // 
            resources.ApplyResources(this.label_UpdateForResults2, "label_UpdateForResults2");
            this.label_UpdateForResults2.Name = "label_UpdateForResults2";
            // 
            // label_CustomAreaSelected
            // 
            resources.ApplyResources(this.label_CustomAreaSelected, "label_CustomAreaSelected");
            this.label_CustomAreaSelected.Name = "label_CustomAreaSelected";
            // 
            // label_Results2
            // 
            resources.ApplyResources(this.label_Results2, "label_Results2");
            this.label_Results2.Name = "label_Results2";
            this.label_Results2.MouseHover += new System.EventHandler(this.label_Results2_MouseHover);
            // 
            // label_Title2
            // 
            resources.ApplyResources(this.label_Title2, "label_Title2");
            this.label_Title2.Name = "label_Title2";
            // 
            // label_Title_1
            // 
            resources.ApplyResources(this.label_Title_1, "label_Title_1");
            this.label_Title_1.Name = "label_Title_1";
            // 
            // button_AnalysisGrid
            // 
            resources.ApplyResources(this.button_AnalysisGrid, "button_AnalysisGrid");
            this.button_AnalysisGrid.Name = "button_AnalysisGrid";
            this.button_AnalysisGrid.UseVisualStyleBackColor = true;
            // 
            // resultsMetrics_pictureBox
            // 
            resources.ApplyResources(this.resultsMetrics_pictureBox, "resultsMetrics_pictureBox");
            this.resultsMetrics_pictureBox.Image = global::InsolationAnalysis.Properties.Resources.DownArrow;
            this.resultsMetrics_pictureBox.Name = "resultsMetrics_pictureBox";
            this.resultsMetrics_pictureBox.TabStop = false;
            this.resultsMetrics_pictureBox.Click += new System.EventHandler(this.resultsMetrics_pictureBox_Click);
            this.resultsMetrics_pictureBox.MouseEnter += new System.EventHandler(this.resultsMetrics_pictureBox_MouseEnter);
            this.resultsMetrics_pictureBox.MouseLeave += new System.EventHandler(this.resultsMetrics_pictureBox_MouseLeave);
            // 
            // progressBar_Analysis
            // 
            resources.ApplyResources(this.progressBar_Analysis, "progressBar_Analysis");
            this.progressBar_Analysis.Name = "progressBar_Analysis";
            // 
            // selectionSet_comboBox
            // 
            this.selectionSet_comboBox.FormattingEnabled = true;
            resources.ApplyResources(this.selectionSet_comboBox, "selectionSet_comboBox");
            this.selectionSet_comboBox.Name = "selectionSet_comboBox";
            this.selectionSet_comboBox.SelectedIndexChanged += new System.EventHandler(this.selectionSet_comboBox_SelectedIndexChanged);
            // 
            // button_SurfaceSelection
            // 
            this.button_SurfaceSelection.BackgroundImage = global::InsolationAnalysis.Properties.Resources.BlackArrow;
            resources.ApplyResources(this.button_SurfaceSelection, "button_SurfaceSelection");
            this.button_SurfaceSelection.Name = "button_SurfaceSelection";
            this.button_SurfaceSelection.UseVisualStyleBackColor = true;
            this.button_SurfaceSelection.Click += new System.EventHandler(this.button_SurfaceSelection_Click);
            // 
            // label_Surfaces
            // 
            resources.ApplyResources(this.label_Surfaces, "label_Surfaces");
            this.label_Surfaces.Name = "label_Surfaces";
            // 
            // button_StudySettings
            // 
            this.button_StudySettings.BackgroundImage = global::InsolationAnalysis.Properties.Resources.gears;
            resources.ApplyResources(this.button_StudySettings, "button_StudySettings");
            this.button_StudySettings.Name = "button_StudySettings";
            this.button_StudySettings.UseVisualStyleBackColor = true;
            this.button_StudySettings.Click += new System.EventHandler(this.button_StudySettings_Click);
            // 
            // groupBox_ResultsSettings
            // 
            resources.ApplyResources(this.groupBox_ResultsSettings, "groupBox_ResultsSettings");
            this.groupBox_ResultsSettings.BackColor = System.Drawing.Color.Transparent;
            this.groupBox_ResultsSettings.Controls.Add(this.pictureBox_Export);
            this.groupBox_ResultsSettings.Controls.Add(this.comboBox_ExportType);
            this.groupBox_ResultsSettings.Controls.Add(this.label_Export);
            this.groupBox_ResultsSettings.Controls.Add(this.comboBox_Data);
            this.groupBox_ResultsSettings.Controls.Add(this.label_Data);
            this.groupBox_ResultsSettings.Controls.Add(this.comboBox_Units);
            this.groupBox_ResultsSettings.Controls.Add(this.button_SpecifyPresentationStyle);
            this.groupBox_ResultsSettings.Controls.Add(this.label_Style);
            this.groupBox_ResultsSettings.Controls.Add(this.comboBox_Style);
            this.groupBox_ResultsSettings.Name = "groupBox_ResultsSettings";
            this.groupBox_ResultsSettings.TabStop = false;
            // 
            // pictureBox_Export
            // 
            this.pictureBox_Export.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox_Export.Image = Properties.Resources.Export;
            resources.ApplyResources(this.pictureBox_Export, "pictureBox_Export");
            this.pictureBox_Export.Name = "pictureBox_Export";
            this.pictureBox_Export.TabStop = false;
            this.pictureBox_Export.Click += new System.EventHandler(this.pictureBox_Export_Click);
            this.pictureBox_Export.MouseEnter += new System.EventHandler(this.pictureBox_Export_MouseEnter);
            this.pictureBox_Export.MouseLeave += new System.EventHandler(this.pictureBox_Export_MouseLeave);
            this.pictureBox_Export.MouseHover += new System.EventHandler(this.pictureBox_Export_MouseHover);
            // 
            // comboBox_ExportType
            // 
            this.comboBox_ExportType.FormattingEnabled = true;
            this.comboBox_ExportType.Items.AddRange(new object[] {
            resources.GetString("comboBox_ExportType.Items")});
            resources.ApplyResources(this.comboBox_ExportType, "comboBox_ExportType");
            this.comboBox_ExportType.Name = "comboBox_ExportType";
            // 
            // label_Export
            // 
            resources.ApplyResources(this.label_Export, "label_Export");
            this.label_Export.Name = "label_Export";
            // 
            // comboBox_Data
            // 
            this.comboBox_Data.FormattingEnabled = true;
            resources.ApplyResources(this.comboBox_Data, "comboBox_Data");
            this.comboBox_Data.Name = "comboBox_Data";
            this.comboBox_Data.SelectedIndexChanged += new System.EventHandler(this.comboBox_Data_SelectedIndexChanged);
            // 
            // label_Data
            // 
            resources.ApplyResources(this.label_Data, "label_Data");
            this.label_Data.Name = "label_Data";
            // 
            // comboBox_Units
            // 
            this.comboBox_Units.FormattingEnabled = true;
            resources.ApplyResources(this.comboBox_Units, "comboBox_Units");
            this.comboBox_Units.Name = "comboBox_Units";
            this.comboBox_Units.SelectedIndexChanged += new System.EventHandler(this.comboBox_Units_SelectedIndexChanged);
            // 
            // button_SpecifyPresentationStyle
            // 
            resources.ApplyResources(this.button_SpecifyPresentationStyle, "button_SpecifyPresentationStyle");
            this.button_SpecifyPresentationStyle.Name = "button_SpecifyPresentationStyle";
            this.button_SpecifyPresentationStyle.UseVisualStyleBackColor = true;
            this.button_SpecifyPresentationStyle.Click += new System.EventHandler(this.button_SpecifyPresentationStyle_Click);
            // 
            // label_Style
            // 
            resources.ApplyResources(this.label_Style, "label_Style");
            this.label_Style.Name = "label_Style";
            // 
            // comboBox_Style
            // 
            this.comboBox_Style.FormattingEnabled = true;
            resources.ApplyResources(this.comboBox_Style, "comboBox_Style");
            this.comboBox_Style.Name = "comboBox_Style";
            this.comboBox_Style.SelectedIndexChanged += new System.EventHandler(this.comboBox_Style_SelectedIndexChanged);
            // 
            // versionLabel
            // 
            resources.ApplyResources(this.versionLabel, "versionLabel");
            this.versionLabel.BackColor = System.Drawing.Color.Transparent;
            this.versionLabel.Name = "versionLabel";
            // 
            // Form_Insolation
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImage = global::InsolationAnalysis.Properties.Resources.BackgroundF2_CustomCol;
            this.Controls.Add(this.versionLabel);
            this.Controls.Add(this.groupBox_ResultsSettings);
            this.Controls.Add(this.button_StudySettings);
            this.Controls.Add(this.selectionSet_comboBox);
            this.Controls.Add(this.button_SurfaceSelection);
            this.Controls.Add(this.button_Analyze);
            this.Controls.Add(this.comboBox_AnalysisType);
            this.Controls.Add(this.analysisTypeLabel);
            this.Controls.Add(this.label_Surfaces);
            this.Controls.Add(this.button_Close);
            this.Controls.Add(this.groupBox_AnalysisSettings);
            this.Controls.Add(this.resultsMetrics_pictureBox);
            this.Controls.Add(this.progressBar_Analysis);
            this.Controls.Add(this.label_CalculationTimeEstimate);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_Insolation";
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.FormInsolation_HelpButtonClicked);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormInsolation_FormClosing);
            this.Load += new System.EventHandler(this.FormInsolation_Load);
            this.VisibleChanged += new System.EventHandler(this.FormInsolation_VisibilityChanged);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.FormInsolation_HelpRequested);
            this.groupBox_AnalysisSettings.ResumeLayout(false);
            this.groupBox_AnalysisSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Info)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.resultsMetrics_pictureBox)).EndInit();
            this.groupBox_ResultsSettings.ResumeLayout(false);
            this.groupBox_ResultsSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Export)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Button button_Close;
        private System.Windows.Forms.Button button_Analyze;
        private System.Windows.Forms.Button button_SpecifySunPosition;
        private System.Windows.Forms.Label label_CalculationTimeEstimate;
		private System.Windows.Forms.Label analysisTypeLabel;
        private System.Windows.Forms.ComboBox comboBox_AnalysisType;
		private System.Windows.Forms.GroupBox groupBox_AnalysisSettings;
		private System.Windows.Forms.Label label_Surfaces;
        private System.Windows.Forms.ProgressBar progressBar_Analysis;
		private System.Windows.Forms.Button button_AnalysisGrid;
        private System.Windows.Forms.Button button_SurfaceSelection;
		private System.Windows.Forms.ComboBox selectionSet_comboBox;
		private System.Windows.Forms.Button button_StudySettings;
        private System.Windows.Forms.PictureBox resultsMetrics_pictureBox;
		private System.Windows.Forms.GroupBox groupBox_ResultsSettings;
		private System.Windows.Forms.PictureBox pictureBox_Export;
		private System.Windows.Forms.ComboBox comboBox_ExportType;
        private System.Windows.Forms.Label label_Export;
        private System.Windows.Forms.ComboBox comboBox_Data;
        private System.Windows.Forms.Label label_Data;
        private System.Windows.Forms.ComboBox comboBox_Units;
        private System.Windows.Forms.Button button_SpecifyPresentationStyle;
		private System.Windows.Forms.Label label_Style;
		private System.Windows.Forms.ComboBox comboBox_Style;
        private System.Windows.Forms.Label label_UpdateForResults2;
		private System.Windows.Forms.Label label_Title2;
		private System.Windows.Forms.Label label_UpdateForResults;
		private System.Windows.Forms.Label label_Title_1;
		private System.Windows.Forms.Label label_CustomSunSettings;
		private System.Windows.Forms.Label label_CustomAreaSelected;
		private System.Windows.Forms.Label label_Results2;
		private System.Windows.Forms.Label label_Results1_Main;
		private System.Windows.Forms.Label label_Results1_SubText;
		private System.Windows.Forms.Label label_Results1_SubTextSupplemental;
		private System.Windows.Forms.Label label_Results1_MainSupplemental;
		private System.Windows.Forms.Label versionLabel;
		private System.Windows.Forms.PictureBox pictureBox_Info;

        #endregion

		#region public API
		
		/// <summary>
		/// A method for cancelling out of face selection, if that's currently happening.
		/// </summary>
		private void CancelFaceSelection()
		{
			// mark all view_unidocument_dictmodels as not in select mode
			foreach (KeyValuePair<String, UIMemoryModel> kvPair in m_Model.UIMemoryModelMgr.View_UIMemoryModel_Dict)
			{
				// Every view's model is cleared, not only the active one, so no view stays in face
				// selection mode once the dialog hides.
				UIMemoryModel memoryModel = kvPair.Value;
				memoryModel.IsInSelectFacesMode = false;
			}

			m_bIsInSelectionMode = false;
		}
		
		/// <summary>
		/// A routine that, when the analysis is stopping, gives the user a chance to either abort calculation or keep waiting.
		/// </summary>
		/// <returns>TRUE, if the calculation is complete.</returns>
        private bool StopIfAnalyzing()
        {
			// Returns true when the caller may go on: there is no package, the pause did not take
			// effect, or the user chose to abort (CommandLink1), after which the model stops the
			// run and resets progress. Keeping the run resumes it and returns false, so callers
			// keep the form open or skip starting a new run.
			AnalysisPackage analysisPackage = m_Model.AnalysisPackage;
			if (analysisPackage != null)
			{
				if (analysisPackage.PauseAnalysis())
				{
					TaskDialogResult tdr = ShowAnalysisStoppingTaskDialog();
					if (TaskDialogResult.CommandLink1 == tdr)
					{
						m_Model.StopAnalysis(false); // abort the calculation and reset the calculation progress
					}
					else
					{
						//==> modeless dialog do not support cancel so that we always want to keep calculating
						analysisPackage.ContinueAnalysis();
						return false; // stop dialog from closing, while calculating results in the background
					}
				}
			}
			return true;
        }
		
		/// <summary>
		/// Look through the various settings, and store one in a new calculation preset.
		/// </summary>
		/// <param name="view">The current active view.</param>
		/// <returns>The calculation setting with user settings when user switched on the Insolation dialog</returns>
		public CalculationSetting GetCalculationSetting(View view)
		{
			// The starting object comes from preset 0, else the view's persisted setting, else a
			// new one; the form's values are then written over it, so only members not set here
			// keep their source values.
			CalculationPresets calcPresets = m_Model.CalculationPresets;
			CalculationSetting calcSetting = calcPresets.GetCalculationSetting(0);
			
			// fill settings from the select settings
			if (calcSetting == null)
			{
				// try to load insolation study settings from MemoryCache with the key generated from ViewId
				calcSetting = Persistence.ReadCalculationSetting(view);
				if (calcSetting == null)
				{
					// If the preset read fails, create a simple one.
					calcSetting = new CalculationSetting();
				}
			}

			// Any index other than 0 counts as PV energy production.
			calcSetting.AnalysisType = this.comboBox_AnalysisType.SelectedIndex == 0 ? EAnalysisType.Insolation : EAnalysisType.PVEnergyProduction;
			// Refreshes the field from the box before it is mapped to an enum below.
			dataTypeSelection = comboBox_Data.Text;
			calcSetting.Complexity = complexityValue;
			calcSetting.BuildingAreaSelection = buildingAreaSelection;
			calcSetting.AnalysisPeriod = analysisPeriod;
			calcSetting.BuildingArea = buildingArea;
			calcSetting.BuildingEnergySelection = buildingEnergySelection;
			calcSetting.BuildingEnergy = buildingEnergy;
			calcSetting.EnergyCost = energyCost;
			calcSetting.Escalation = escalation;
			calcSetting.PanelType = panelType;
			calcSetting.Coverage = coverage;
			calcSetting.PaybackLimit = paybackLimit;
			// An index of -1 leaves SurfaceSelection as it came from the source object.
			if (this.selectionSet_comboBox.SelectedIndex == 0)
			{
				calcSetting.SurfaceSelection = ESurfaceSelection.User;
			}
			else if (this.selectionSet_comboBox.SelectedIndex == 1)
			{
				calcSetting.SurfaceSelection = ESurfaceSelection.RoofExterior;
			}
			else if (this.selectionSet_comboBox.SelectedIndex == 2)
			{
				calcSetting.SurfaceSelection = ESurfaceSelection.Mass;
			}
			
			if (calcSetting.AnalysisType == EAnalysisType.Insolation)
			{
				// The lookup needs the text to be a key of the map for the current study type.
				calcSetting.ResultAccumulator = DisplayEnumUtility.DataStringToEnumMap[dataTypeSelection];
			}
			else
			{
				calcSetting.ResultAccumulator = DisplayEnumUtility.PVDataStringToEnumMap[dataTypeSelection];
			}
			calcSetting.ResultUnits = DisplayEnumUtility.UnitStringToEnumMap[unitSelection];

			// The user preference picks between the proxy and ray-cast methods; resolution is
			// fixed to Screen either way.
			if (Properties.User.Default.SmartFastCalc)
			{
				calcSetting.EnumCalculationMethod = EnumCalculationMethod.METHOD_PROXY;
			}
			else
			{
				calcSetting.EnumCalculationMethod = EnumCalculationMethod.METHOD_RAYCAST;
			}

			calcSetting.EnumResolution = EnumResolution.Screen;
			
			return calcSetting;
		}
		
		/// <summary>
		/// A routine that returns the user's selected file name.
		/// </summary>
		/// <returns>The CSV file name selected by the user.</returns>
		private string GetExportFileName()
		{
            // Returns an empty string when the user cancels; callers check for that. The dialog
            // starts with the last exported name.
            string excelFileName = "";

            // Save the file
            SaveFileDialog fileDialog = new SaveFileDialog();
			
			fileDialog.Filter = Properties.Resources.CSVFilter;
			fileDialog.FilterIndex = 0;
            fileDialog.Title = Properties.Resources.FileDialog_Export_Title;
            fileDialog.FileName = CalculationSetting.m_AutoExportLocationString;

            if (fileDialog.ShowDialog() == DialogResult.OK)
            {
                excelFileName = fileDialog.FileName;
            }

            return excelFileName;
        }
		
		/// <summary>
		/// A few controls need to get disabled while analysis is happening.
		/// </summary>
		/// <param name="enable">TRUE, to enable or FALSE, to disable.</param>
		private void EnableControlsAndDependentForms(bool enable)
		{
			// Covers the buttons, the results toggle and the analysis type, but leaves the data,
			// unit and style boxes alone; export also needs existing results to be enabled.
			this.button_Analyze.Enabled = enable;
			this.button_SpecifySunPosition.Enabled = enable;
			this.button_SurfaceSelection.Enabled = enable;
			this.button_AnalysisGrid.Enabled = enable;
			this.resultsMetrics_pictureBox.Enabled = enable;
			this.comboBox_AnalysisType.Enabled = enable;
			
			EnableExport(enable);
		}
		
		/// <summary>
		/// Get the sum of the currently selected faces' areas, in a given measurement system we want.
		/// </summary>
		/// <param name="memoryModel">The current view's memory model</param>
		/// <returns>The summed area.</returns>
		private double GetSelectedFaceArea(UIMemoryModel memoryModel)
		{
			// Sums Face.Area, which Revit reports in square feet, over the view's valid selected
			// faces, then converts the total to square metres unless IP (index 2) is chosen.
			// References whose element or face no longer resolves add nothing, and an empty
			// selection gives 0.
			double sumArea = 0.0d;
			double convert = 1; // Ft2 to m2 , 1 means no convert
			if (this.comboBox_Units.SelectedIndex != 2) // IP
			{
				convert = DisplayEnumUtility.Ft2ToM2;
			}
			IList<Autodesk.Revit.DB.Reference> selectedReferenes = memoryModel.GetValidSelectedFaces();
			foreach (Autodesk.Revit.DB.Reference reference in selectedReferenes)
			{
                Document doc = m_UIApp.ActiveUIDocument.Document;
                Element element = doc.GetElement(reference);
				if (null != element)
				{
				    Autodesk.Revit.DB.Face face = element.GetGeometryObjectFromReference(reference) as Autodesk.Revit.DB.Face;
				    if (face != null)
				    {
					    sumArea = sumArea + face.Area;
				    }
				}
			}
			sumArea = sumArea * convert;
			return sumArea;
		}
		
		/// <summary>
		/// Construct a string that describes the given calculation setting's sun settings.  The CalculationSetting is used
		/// simply because this internal data is more stable than Revit's settings.
		/// </summary>
		/// <param name="calcSetting">The calculation settings.</param>
		/// <returns>And English, user-readable string for the sun settings.</returns>
		private string GetDateTimeString(CalculationSetting calcSetting)
		{
			// With view sun settings, dates and times come from ExtractValidSunSettingsValues, and
			// the strings stay empty if it reports the range invalid. Without them the stored
			// setting is used and counts as sunrise to sunset when it runs from hour 0 to hour 23.
			// Times use the htt pattern lower-cased, so 14:00 gives 2pm in an English culture.
			string dateTimeString = "";
			
			string startDateString = "";
			string endDateString = "";
			
			string startTimeString = "";
			string endTimeString = "";
			
			bool sunRiseToSunSet = false;

			SunAndShadowSettings curSaSS = ActiveView.SunAndShadowSettings;
			if (null != curSaSS)
			{
				// compute sunRiseToSunSet from current SunAndShadowSettings
				sunRiseToSunSet = curSaSS.SunriseToSunset;

				DateTime curSaSSStartDateTime, curSaSSEndDateTime;
				float curSaSSStartTime, curSaSSEndTime;
				// Obtain valid Sun settings and convert it ot the same format to the one used in SaveCalculationSettingToLastInsolationSupportedView
				if (ExtractValidSunSettingsValues(curSaSS, out curSaSSStartDateTime, out curSaSSEndDateTime, out curSaSSStartTime, out curSaSSEndTime))
				{
					startDateString = String.Format(Properties.Resources.DateFormatForSunriseToSunset, curSaSSStartDateTime.Month, curSaSSStartDateTime.Day);
					endDateString = String.Format(Properties.Resources.DateFormatForSunriseToSunset, curSaSSEndDateTime.Month, curSaSSEndDateTime.Day);
					startTimeString = curSaSSStartDateTime.ToString("htt").ToLower();
					endTimeString = curSaSSEndDateTime.ToString("htt").ToLower();
				}
			}
			else
			{
				startDateString = String.Format(Properties.Resources.DateFormatForSunriseToSunset, calcSetting.StartDate.Month, calcSetting.StartDate.Day);
				endDateString = String.Format(Properties.Resources.DateFormatForSunriseToSunset, calcSetting.EndDate.Month, calcSetting.EndDate.Day);

				startTimeString = calcSetting.StartTime.ToString("htt").ToLower();
				endTimeString = calcSetting.EndTime.ToString("htt").ToLower();
				if (calcSetting.StartTime.Hour == 0)
				{
					// Sun Settings dialog only contain whole-hour settings
					if (calcSetting.EndTime.Hour == 23)
					{
						sunRiseToSunSet = true;
					}
				}
			}
			// use resource strings to create string for display in Insolation dialog
			if (sunRiseToSunSet)
			{
				// The sunrise-to-sunset format takes only the two dates; the times are not shown.
				dateTimeString = String.Format(Properties.Resources.DateTimeRangeSunriseToSunset, startDateString, endDateString);
			}
			else
			{
				dateTimeString = string.Format(
					Properties.Resources.DateTimeRangeLabel,
					startDateString,
					endDateString,
					startTimeString,
					endTimeString);
			}
			
			return dateTimeString;
		}
		
		/// <summary>
		/// Sets the date to 1/1-12/31, and times to sun rise to sun set.
		/// </summary>
		/// <param name="activeView">The active view.</param>
		/// <param name="curSaSS">The current sun settings.</param>
		private void SetSunSettingsFullAnnual(View activeView, SunAndShadowSettings curSaSS)
		{
			// Time to transact Revit model regarding to the default Sun Settings setup
			using (Transaction t = new Transaction(activeView.Document))
			{
				// Sets a multi-day study from 1 January to 31 December, sunrise to sunset. An
				// exception while setting values is caught and the transaction is still committed
				// with whatever was applied. IsSunSettingFullAnnual checks only month and day, so
				// the year used here does not affect it.
				t.Start(Properties.Resources.TransactionChangeSunSettings);
				try
				{
					curSaSS.SunAndShadowType = SunAndShadowType.MultiDayStudy;
					curSaSS.SunriseToSunset = true;
                    // Local kind; ExtractValidSunSettingsValues later converts the stored values
                    // to local time.
                    DateTime startDate = new DateTime(2010, 1, 1, 0, 0, 0, DateTimeKind.Local);
                    curSaSS.StartDateAndTime = startDate;
                    DateTime endDate = new DateTime(2010, 12, 31, 23, 59, 59, DateTimeKind.Local);
                    curSaSS.EndDateAndTime = endDate;
				}
				catch (Exception)
				{
					// we don't do anything here
				}
				t.Commit();
			}
		}
		
		/// <summary>
		/// Returns TRUE if the sun setting is the default 1/1-12/31, with Sun Rise To Sun Set.
		/// </summary>
		/// <param name="curSaSS">The current sun settings.</param>
		/// <returns></returns>
		private bool IsSunSettingFullAnnual(SunAndShadowSettings curSaSS)
		{
			// True only for a multi-day, sunrise-to-sunset study that starts on 1/1 and ends on
			// 12/31; years and times are ignored, and a null setting gives false.
			bool annual = false;

			if (null != curSaSS && curSaSS.SunAndShadowType == SunAndShadowType.MultiDayStudy && 
			    curSaSS.SunriseToSunset)
			{
				if (curSaSS.StartDateAndTime.Month == 1)
				{
					if (curSaSS.StartDateAndTime.Day == 1)
					{
						if (curSaSS.EndDateAndTime.Month == 12)
						{
							if (curSaSS.EndDateAndTime.Day == 31)
							{
								annual = true;
							}
						}
					}
				}
			}
			
			return annual;
		}

		/// <summary>
		/// A public property to return if we're in selection mode.
		/// </summary>
		public bool SelectionMode
        {
            get
            {
                return m_bIsInSelectionMode;
            }
			set
			{
				m_bIsInSelectionMode = value;
			}
        }
	
		/// <summary>
		/// Switch to a given Revit view.  Perform some setup steps.  Some views should not be analyzed---make
		/// sure the given view is valid for insolationt analysis.  This is called when the user changes 3D and 2D
		/// views.
		/// </summary>
		/// <param name="view">The view we're switching to.</param>
		/// <returns>TRUE, if we can analyze the given view.</returns>
        public bool SwitchToView( View view )
        {
			// The view is stored even when it fails the check. For a valid view the display style
			// is requested, its persisted setting or a new default is loaded into the fields, it
			// becomes the last supported view, and a memory model keyed by its UniqueId is created
			// once if absent.
			bool valid = ViewUtility.DoesViewSupportPlugin(view) == EnumViewSupported.Valid;
			m_ActiveView = view; 

            if (valid)
            {
				m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.SetDefaultDisplayStyle, view);

                CalculationSetting calcSetting = Persistence.ReadCalculationSetting(view);
                if (calcSetting == null)
                {
                    // If the preset read fails, create a simple one.
                    calcSetting = new CalculationSetting();
                }

				SetLocalVariablesForView(calcSetting);

				m_Model.UIMemoryModelMgr.LastInsolationSupportedView = view;

				// Inform the singletons that there is a new current view, but only if the new current
				// view is valid for analysis.
				if (null == m_Model.UIMemoryModelMgr.GetMemoryModelForView(view))
				{
					UIMemoryModel memoryModel = new UIMemoryModel(m_Model, view, calcSetting);
					m_Model.UIMemoryModelMgr.View_UIMemoryModel_Dict[view.UniqueId] = memoryModel;
				}
            }

            return valid;
        }

        /// <summary>
        /// When the current document type changes, a method must be called to update 
        /// the values of the UI based on the new document type.
        /// </summary>
        public void UpdateAnalysisDisplayStyles()
        {
			// Only refreshes the lists when an application and an active document exist.
			if (null != m_App && null != m_UIApp.ActiveUIDocument && null != m_UIApp.ActiveUIDocument.Document)
			{
				UpdateResultsSettingsData(m_Model);
			}
        }
        
		/// <summary>
		/// A public method that can be called to explicity check whether or not the sun settings are unuseable.
		/// </summary>
		/// <returns>TRUE, if sun settings are good to use.</returns>
		public bool CheckSunSettingsValid()
		{
			return CheckSunSettingsValid(ActiveView, false);
		}
		
		public void SetCalculationPtDistTable(Dictionary<int, double> calculationPtDistTable)
		{
			m_calculationPtDistTable = calculationPtDistTable;
		}

		public void CheckAndChangeSunSettings(View activeView)
		{
			// Insolation accepts any study type except a missing, lighting or still-image setting;
			// PV needs a full-year sunrise-to-sunset study and replaces anything else.
			if (null != activeView)
			{
				SunAndShadowSettings curSaSS = activeView.SunAndShadowSettings;
				if (this.comboBox_AnalysisType.SelectedIndex == (int)EAnalysisType.Insolation)
				{
					if (null == curSaSS || curSaSS.SunAndShadowType == SunAndShadowType.Lighting
						|| curSaSS.SunAndShadowType == SunAndShadowType.StillImage)
					{
						SetSunSettingsFullAnnual(activeView, curSaSS);
					}
				}
				else
				{
					if (!IsSunSettingFullAnnual(curSaSS))
					{
						SetSunSettingsFullAnnual(activeView, curSaSS);
					}
				}
			}
		}

		/// <summary>
		/// A public method that can be called to explicity check whether or not the sun settings are unuseable.
		/// </summary>
        public bool CheckSunSettingsValid( View activeView, bool warnOnly )
        {
            // Returns false without a dialog when the view is null or the document's weather
            // station is not valid. Otherwise a missing, lighting or still-image setting is
            // reported: the full mode offers to open the sun settings dialog, and the warn-only
            // mode shows an OK dialog once per form. The return value depends only on the setting
            // type, not on the user's answer.
            if (null != activeView)
            {
				// check if weather station is in the pool
				if (!m_Model.ValidWeatherStation(activeView.Document))
				{
					return false;
				}
            	SunAndShadowSettings curSaSS = activeView.SunAndShadowSettings;
				if (null == curSaSS || curSaSS.SunAndShadowType == SunAndShadowType.Lighting
					|| curSaSS.SunAndShadowType == SunAndShadowType.StillImage)
				{
					TaskDialog td = new TaskDialog(Properties.Resources.Title);
                    td.TitleAutoPrefix = false;   
                    td.AllowCancellation = true;
					td.MainInstruction = Properties.Resources.QuerySunSettingInvalid;
					if (null != curSaSS && curSaSS.SunAndShadowType == SunAndShadowType.Lighting)
					{
						td.MainContent = Properties.Resources.LightingStudiesInfo;
					}
						
					if (!warnOnly)
					{
                        td.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, Properties.Resources.OpenSunSettinngsPrompt, Properties.Resources.ChangeSunSettingsInfo);
						td.DefaultButton = TaskDialogResult.CommandLink1;
						// The sun settings dialog is requested only if this form is still visible
						// after the user answers.
						if (TaskDialogResult.CommandLink1 == td.Show() && Visible)
						{
							m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.ShowSunSettingDialog, null);
						}
					}
					else if (warnSunSettings)
					{
						td.CommonButtons = TaskDialogCommonButtons.Ok;
						td.DefaultButton = TaskDialogResult.Ok;
                        td.Show();
						warnSunSettings = false;
					}
				}
				// solar analysis must use neither a still image nor a lighting study
				return (null != curSaSS && curSaSS.SunAndShadowType != SunAndShadowType.Lighting
					&& curSaSS.SunAndShadowType != SunAndShadowType.StillImage);
            }

			return false;
        }
        
		/// <summary>
		/// Update the sun setting for the Insolation Dialog.  Do not throw an exception in the 
		/// case that the values are invalid, merely garble them.
		/// </summary>
		public void UpdateSunSettings()
		{
			// Checks validity quietly, then the zero-length time range; when visible it re-enables
			// the dialog and refreshes the area text.
			View activeView = ActiveView;
			if (null == activeView)
			{
				return;
			}
						
			SunAndShadowSettings curSaSS = activeView.SunAndShadowSettings;
			if (null != curSaSS && CheckSunSettingsValid(activeView, true))
			{
				CheckSunSettingsForZeroHourAccumulation();
			}
			
			if (Visible)
			{
				EnableInsolationDialog(true);

				SetAreaSelectedText();
			}
		}
		
		/// <summary>
		/// Ensure that the current  1/1 01:00am to 23:00pm accumulated insolation can be a valid model.
		/// </summary>
		public bool CheckSunSettingsForZeroHourAccumulation()
		{
			// Returns false when start and end times coincide, after telling the user and
			// optionally queueing the sun settings dialog. It returns true otherwise, also when
			// the view has no sun settings.
			View activeView = ActiveView;
			if (null == activeView)
			{
				return false;
			}
						
			SunAndShadowSettings curSaSS = activeView.SunAndShadowSettings;
			if (null != curSaSS)
			{			
				DateTime startDateTime, endDateTime;
				float startTime, endTime;
				if (!ExtractValidSunSettingsValues(curSaSS, out startDateTime, out endDateTime, out startTime, out endTime))
				{
					TaskDialog td = new TaskDialog(Properties.Resources.TaskZeroHourTitle);
					td.TitleAutoPrefix = false;
					td.MainInstruction = Properties.Resources.TaskZeroHourMainInstruction;
					td.MainContent = Properties.Resources.TaskZeroHourMainContent;
					td.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, Properties.Resources.OpenSunSettinngsPrompt, Properties.Resources.ChangeSunSettingsInfo);
					td.AllowCancellation = true;
					TaskDialogResult res = td.Show();
					if (TaskDialogResult.CommandLink1 == res)
					{
						InsolationAnalysisModel model = Singleton<InsolationAnalysisModel>.GetInstance();
						model.ExternalEventMgr.Raise(ExternalEventTaskType.ShowSunSettingDialog, null);
						return false;
					}
					else
					{
						return false;
					}
				}
			}
			return true;
		}
		
		/// <summary>
		/// Extract valid SunSettings values
		/// </summary>
		/// <param name="curSaSS">current SunAndShadowSettings</param>
		/// <param name="startDateTime">starting date time</param>
		/// <param name="endDateTime">ending date time </param>
		/// <param name="startTime">starting time</param>
		/// <param name="endTime">ending time</param>
		/// <returns>true: valid; false: invalid</returns>
		public bool ExtractValidSunSettingsValues(SunAndShadowSettings curSaSS, out DateTime startDateTime, out DateTime endDateTime, out float startTime, out float endTime)
		{
			// These defaults are returned as valid when the setting is null; they are the same 0
			// and 23.9 used below for sunrise to sunset.
			startDateTime = new DateTime();
			endDateTime = new DateTime();
			startTime = 0;
			endTime = 23.9f;

			if (null != curSaSS)
			{
				startDateTime = curSaSS.StartDateAndTime;
				// A still image has only a start, so end equals start; with the equality check
				// below, every still image is reported invalid.
				endDateTime = (curSaSS.SunAndShadowType == SunAndShadowType.StillImage) ? curSaSS.StartDateAndTime : curSaSS.EndDateAndTime;

				// convert UTC time to local time
				startDateTime = TimeZoneInfo.ConvertTime(startDateTime, TimeZoneInfo.Local);
				endDateTime = TimeZoneInfo.ConvertTime(endDateTime, TimeZoneInfo.Local);
				
				// in case the endDateTime is on different date
				if (curSaSS.SunAndShadowType == SunAndShadowType.OneDayStudy)
				{
					// when there are less than one day between the end and start date, ignore end date and just use as if they're on the same date
					if (startDateTime.Date != endDateTime.Date)
					{
						// For example, a one-day study from 6:30 to 2:15 the next day becomes 6:30
						// to 2:15 on the start date.
						endDateTime = new DateTime(startDateTime.Year, startDateTime.Month, startDateTime.Day, endDateTime.Hour, endDateTime.Minute, endDateTime.Second, endDateTime.Kind);
					}
				}

				// Hours become decimals, so 6:30 gives 6.5 and 2:15 gives 2.25; seconds are
				// dropped.
				startTime = startDateTime.Hour + startDateTime.Minute / 60.0f;
				endTime = endDateTime.Hour + endDateTime.Minute / 60.0f;

				if (curSaSS.SunAndShadowType != SunAndShadowType.StillImage)
				{
					if (curSaSS.SunriseToSunset)
					{
						startTime = 0.0f;
						endTime = 23.9f;
					}
				}
				
				// if the start and end time is the same, return invalid
				if (Math.Abs(endTime - startTime) < 0.01f)
				{
					// Times within 0.01 hour, 36 seconds, of each other count as equal.
					return false;
				}
			}
			return true;
		}
		
		/// <summary>
		/// Select surfaces.  This method tries to be smart.  If the user has previously worked in this view
		/// then it will try to find the same kind of elements as last time, but select them.
		/// </summary>
		public void SelectSurfaces()
		{
			// Without detail surfaces the masses must be visible; if the user declines to show
			// them, nothing is selected. Otherwise the SelectSurfacesToAnalyze task gets the
			// UIApplication and true.
			View activeView = ActiveView;
			if (null == activeView)
			{
				return;
			}

			// Always toggle into select faces mode if there are no valid faces.
			// ==> But not if we cannot view the mass surfaces, and the user has selected that option
			if (!Properties.User.Default.IncludeDetailSurfaces)
			{
				bool viewable = CheckMassSurfacesVisible();
				if (!viewable)
				{
					return;
				}
			}
						
			m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.SelectSurfacesToAnalyze, m_UIApp, true);
		}

        public void SelectMassSurfaces()
        {
            // The summary is refreshed afterwards because the selected area shown there has
            // changed.
            SurfaceSelectionMgr surfaceSelectionMgr = Singleton<SurfaceSelectionMgr>.GetInstance();
            surfaceSelectionMgr.SelectAllMassSurfaces(ActiveView);
            SetResultsSummaryText();
        }

        public void SelectRoofSurfaces()
        {
            SurfaceSelectionMgr surfaceSelectionMgr = Singleton<SurfaceSelectionMgr>.GetInstance();
            surfaceSelectionMgr.SelectAllRoofSurfaces(ActiveView);
            SetResultsSummaryText();
        }

		public void CheckAndInvokeAnalysis()
		{
			// Sun settings are adjusted for the study type first. With no valid faces, face
			// selection is queued, and the final check then skips the run in this call. A run on
			// the same view that is still INIT turns this call into a stop request, and a run on
			// another view must be stopped first or the call ends.
			View activeView = ActiveView;
			if (null == activeView)
			{
				return;
			}

			UIMemoryModel memoryModel = m_Model.UIMemoryModelMgr.GetMemoryModelForView(activeView);
			if( null != memoryModel && !memoryModel.HasValidFaces() )
			{
				// select surfaces first and leave the task after selection done to CheckAndInvokeAnalysis
				m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.SelectSurfaces);
			}
            
			CheckAndChangeSunSettings(activeView);
		
			AnalysisPackage analysisPackage = m_Model.AnalysisPackage;
			if (null != analysisPackage)
			{
				if (analysisPackage.View.UniqueId == activeView.UniqueId)
				{
					if (analysisPackage.CalculationStatus == EnumAnalysisStatus.INIT)
					{
						StopIfAnalyzing();
						return;
					}
				}
				else
				{
					if (!StopIfAnalyzing())
					{
						return;
					}
				}
			}
			
			if (null != memoryModel && memoryModel.HasValidFaces())
			{
				m_Model.AnalyzeView(activeView);
			}
		}

        public bool CheckViewStyle()
        {
            return CheckViewStyle(ActiveView);
        }

        /// <summary>
        /// Looks for the view's Visual Style parameter in the Graphics group; for the two integer
        /// values named in the comments it shows a one-link message and returns true. Any other
        /// value, or no such parameter, returns false. The dialog's answer is not read.
        /// </summary>
        public bool CheckViewStyle(View activeView)
        {
            if (null != activeView)
            {
                foreach (Autodesk.Revit.DB.Parameter param in activeView.Parameters)
                {
                    if ((param.Definition.GetGroupTypeId() == GroupTypeId.Graphics) && 
                        (param.Definition.Name == "Visual Style"))
                    {
                        int visualStyle = param.AsInteger();
                        bool forceHidden = false;
                        string displayMessage = "";
                        if (visualStyle == 7) // Consistent Colors
                        {
							displayMessage = String.Format(Properties.Resources.QueryViewStyle, Properties.Resources.VisualStyleConsistentColors);
                            forceHidden = true;
                        }
                        else if (visualStyle == 1) // Wireframe
                        {
                            displayMessage = String.Format(Properties.Resources.QueryViewStyle, Properties.Resources.VisualStyleWireframe);
                            forceHidden = true;
                        }

                        if (forceHidden)
                        {
                            TaskDialog td = new TaskDialog(Properties.Resources.Title);
                            td.TitleAutoPrefix = false;
                            td.MainInstruction = displayMessage;
                            td.AllowCancellation = false;
                            td.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, Properties.Resources.QueryViewStyleConsistentColorsLink1);
                            td.DefaultButton = TaskDialogResult.CommandLink1;
                            td.Show();
                            return true;
                        }
                    }
                }
            }

            return false;			
        }

        /// <summary>
        /// Enable/disable the Insolation dialog.
        /// </summary>
        /// <param name="enable">True, to enable the dialog.</param>
		public void EnableInsolationDialog(bool enable)
		{	
			// Disabling also hides progress and clears both result blocks, study settings
			// included. Unlike EnableControlsAndDependentForms this leaves button_Analyze alone
			// and covers the data, unit and style boxes.
			EnableExport(enable);
					
			// initial result summary text
			if (!enable)
			{
				this.label_CalculationTimeEstimate.Visible = false;
				this.progressBar_Analysis.Visible = false;
				ClearResults(true);
			}

			this.comboBox_AnalysisType.Enabled = enable;
			this.button_SpecifySunPosition.Enabled = enable;
			this.button_SurfaceSelection.Enabled = enable;
			this.button_AnalysisGrid.Enabled = enable;
			this.resultsMetrics_pictureBox.Enabled = enable;
            this.comboBox_Data.Enabled = enable;
            this.comboBox_Units.Enabled = enable;
            this.comboBox_Style.Enabled = enable;
		}

		/// <summary>
		/// Keeping study settings means the second block is redrawn with the area and sun settings
		/// instead of being hidden.
		/// </summary>
		public void ClearResults(bool clearStudySettings)
		{
			SetLabelVisibilityForResults1(false);
			if (clearStudySettings)
			{
				SetLabelVisibilityForResults2(false);
			}
			else
			{
				SetCustomStudySettings();
			}
		}
		
		private void EnableExport(bool enable)
		{
			// enable 'Export'
			if (enable)
			{
			    // Export is enabled only when the active view has results, and the image is
			    // swapped to match.
			    bool analyzedResult = ResultsUtil.AreResultsAvailable(m_ActiveView);
                if (analyzedResult)
                {
                    this.pictureBox_Export.Enabled = enable;
				    this.pictureBox_Export.Image = Properties.Resources.Export;
                }
                else
                {
                    // disable export
                    this.pictureBox_Export.Enabled = false;
				    this.pictureBox_Export.Image = Properties.Resources.ExportDisabled;
                }
			}
			else
			{
				this.pictureBox_Export.Enabled = false;
				this.pictureBox_Export.Image = Properties.Resources.ExportDisabled;
			}
		}

		/// <summary>
		/// A public method to update the enabling state of the Insolation dialog.  The Insolation dialog
		/// can only be enabled when there is a valid Revit 3D view.
		/// </summary>
	    public void UpdateInsolationDialog( bool clearResults = true )
        {
			// Refreshes controls for the active view. It does nothing while the form is hidden,
			// and stops after enabling Analyze when the view has no memory model.
			if (!Visible)
			{
				return;
			}

			View activeView = ActiveView;
			
			// Enabled first, so Analyze stays usable even when the method returns early.
			this.button_Analyze.Enabled = true;
            UIMemoryModel memoryModel = m_Model.UIMemoryModelMgr.GetMemoryModelForView( activeView );
			if (null == memoryModel)
			{
				return;
			}

			// Stored before the index change below, because that change runs
			// comboBox_AnalysisType_SelectedIndexChanged, which reads this flag; an unchanged
			// index runs no handler.
			clearViewResults = clearResults;

			this.comboBox_AnalysisType.SelectedIndex = (int)memoryModel.CalcSetting.AnalysisType;

			// While faces are being picked, controls stay disabled and nothing else is refreshed.
			if (memoryModel.IsInSelectFacesMode)
			{
				EnableControlsAndDependentForms(false);
				return;
			}
			else
			{
				// INIT and Paused both count as a run in progress: the button shows
				// AnalyzeButtonText1 and is enabled again, since EnableControlsAndDependentForms
				// turned it off.
				if (memoryModel.CalculationStatus == EnumAnalysisStatus.INIT ||
					memoryModel.CalculationStatus == EnumAnalysisStatus.Paused)
				{
					// analysing
					this.button_Analyze.Text = Properties.Resources.AnalyzeButtonText1;
					this.label_CalculationTimeEstimate.Visible = true;
					this.progressBar_Analysis.Visible = true;
					
					// disable button while analyzing
					EnableControlsAndDependentForms(false);
					this.button_Analyze.Enabled = true;
				}
				else
				{
					// not an analyzing session
					this.button_Analyze.Text = Properties.Resources.AnalyzeButtonText2;
					this.label_CalculationTimeEstimate.Visible = false; // estimating time to complete
					this.progressBar_Analysis.Visible = false;
					
					EnableControlsAndDependentForms(true);
				}
			}
			UpdateResultsSettingsData(m_Model);
           
			// update Results Metrics
			UpdateResultsMetricsSummary();
			
            // The selection box follows the stored choice, and an empty stored selection is filled
            // again; roofs fall back to mass faces when detail surfaces are off. Roof selection
            // runs directly here while mass selection goes through a task.
            if (memoryModel.CalcSetting.SurfaceSelection == ESurfaceSelection.User)
            {
                SetSelectionSet(ESurfaceSelection.User);
            }
            else if (memoryModel.CalcSetting.SurfaceSelection == ESurfaceSelection.Mass)
            {
                SetSelectionSet(ESurfaceSelection.Mass);
                IList<Autodesk.Revit.DB.Reference> facesMass = memoryModel.GetValidSelectedFaces();
                if (facesMass.Count == 0)
                {
                    m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.SelectAllMassFaces, ActiveView);
                }
            }
            else if (memoryModel.CalcSetting.SurfaceSelection == ESurfaceSelection.RoofExterior)
            {
                if (Properties.User.Default.IncludeDetailSurfaces)
                {
                    SetSelectionSet(ESurfaceSelection.RoofExterior);
                    IList<Autodesk.Revit.DB.Reference> facesRoof = memoryModel.GetValidSelectedFaces();
                    if (facesRoof.Count == 0)
                    {
                        SelectRoofSurfaces();
                    }
                }
                else
                {
                    SetSelectionSet(ESurfaceSelection.Mass);
                    IList<Autodesk.Revit.DB.Reference> facesRoof = memoryModel.GetValidSelectedFaces();
                    if (facesRoof.Count == 0)
                    {
                        m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.SelectAllMassFaces, ActiveView);
                    }
                }
            }
            
			SetCalculationProgress(memoryModel.CalculationProgress);

			// Queued last, so the sun settings are checked against the analysis type just set
			// above.
			m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.CheckAndChangeSunSettings, ActiveView);

		}
	    
	    public void SetSelectionSet(ESurfaceSelection selection)
	    {
            // The handler is detached so the change neither raises a selection task nor saves
            // settings; the enum's integer value is used as the index.
            this.selectionSet_comboBox.SelectedIndexChanged -= new EventHandler(selectionSet_comboBox_SelectedIndexChanged);
            this.selectionSet_comboBox.SelectedIndex = (int)selection;
            this.selectionSet_comboBox.SelectedIndexChanged += new EventHandler(selectionSet_comboBox_SelectedIndexChanged);            
	    }

        /// <summary>
        /// Selects index 0, the user-defined entry, without raising a selection task.
        /// </summary>
        public void SetSelectionUserDefined()
	    {
            this.selectionSet_comboBox.SelectedIndexChanged -= new EventHandler(selectionSet_comboBox_SelectedIndexChanged);
            this.selectionSet_comboBox.SelectedIndex = 0;
            this.selectionSet_comboBox.SelectedIndexChanged += new EventHandler(selectionSet_comboBox_SelectedIndexChanged);            
	    }
				
		/// <summary>
		/// Hide the dialog, and cancel out of showing face selection
		/// </summary>
		public void HideDialog()
		{
			// Face selection is cancelled for every view before hiding, and progress is reset so
			// the bar starts empty on the next show.
			CancelFaceSelection();
			Hide();
			SetCalculationProgress(0);
		}

		/// <summary>
		/// The value must lie within the progress bar's Minimum and Maximum, or WinForms throws.
		/// </summary>
		public void SetCalculationProgress(int nPercentage)
		{
			progressBar_Analysis.Value = nPercentage;
		}

		/// <summary>
		/// When the dialog data is altered, this must be called to update the variables in the persistent store. 
		/// </summary>
		public void UpdateUIMemoryModel()
		{
			// just return if the form is not ready
			if (!Visible)
			{
				return;
			}

			// Does nothing while hidden or without a memory model; otherwise replaces the view's
			// CalcSetting with one built from the form and copies the selection mode flag.
			View activeView = ActiveView;
			
			UIMemoryModel memoryModel = m_Model.UIMemoryModelMgr.GetMemoryModelForView(activeView);
			if( null == memoryModel )
			{
				return;
			}
			
			// update Persistence from user selection
			memoryModel.CalcSetting = GetCalculationSetting(activeView);

			memoryModel.IsInSelectFacesMode = m_bIsInSelectionMode;
		}

		/// <summary>
		/// Update the display of the time remaining.
		/// </summary>
		public void UpdateEstimatedCalculationTime(bool bFacesUpdated)
		{
			
			// Estimates the remaining time from the average time per finished point: 100 points
			// done in 50 seconds is 0.5 seconds each, and 900 left give 450 seconds, shown as
			// 00:07:30. With nothing finished it shows 00:00:00. The model's AnalysisPackage must
			// exist when this runs.
			int nTotalSeconds = 0;
			int nFinishedCount = m_Model.AnalysisPackage.FinishCPCount;
			if(nFinishedCount > 0)
			{
				double secondsPerPoint = (DateTime.Now - m_Model.AnalysisMgr.StartTime).TotalMilliseconds / (nFinishedCount * 1000);
				nTotalSeconds = (int)(secondsPerPoint * (m_Model.AnalysisMgr.TotalCPs - nFinishedCount));
			}
			
			int nHour = nTotalSeconds / 3600;
			int nMinute = (nTotalSeconds % 3600) / 60;
			int nSecond = nTotalSeconds % 60;
			
			label_CalculationTimeEstimate.Text = Properties.Resources.TimeEstimate + " " + nHour.ToString("00") + ":" + nMinute.ToString("00") + ":" + nSecond.ToString("00");
		}

        /// <summary>
        /// Open a dialog box that asks if we should actually stop the analysis.
        /// </summary>
        /// <returns>Then task dialog result.</returns>
		public TaskDialogResult ShowAnalysisStoppingTaskDialog()
		{
			// The user must choose a link: CommandLink1 aborts in StopIfAnalyzing, and the default
			// CommandLink2 keeps the run going.
			TaskDialog taskDialog = new TaskDialog(Properties.Resources.AbortCalc);
			taskDialog.TitleAutoPrefix = false;
			taskDialog.AllowCancellation = false;
			taskDialog.MainInstruction = Properties.Resources.QueryAnalysisStopping;
			taskDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, Properties.Resources.QueryAnalysisStoppingLink1);
			taskDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, Properties.Resources.QueryAnalysisStoppingLink2);
			taskDialog.DefaultButton = TaskDialogResult.CommandLink2;
			return taskDialog.Show();
		}
		
		/// <summary>
		/// Open a browser window with the Help on the Insolation Analysis.
		/// </summary>
		public void OpenInsolationHelpTopic()
		{
			// Opens the help link through the shared process helper.
			ProcessUtils.ProcessStart(Properties.Resources.HelpLink, null, true, true);
		}

        /// <summary>
        /// Check the visibility of the mass surfaces category-- if not visible, give the user a chance to automatically changed their settings. 
        /// </summary>
		public bool CheckMassSurfacesVisible()
		{
			// Returns true when the Mass category is shown in the view, or after the user lets it
			// be turned on inside a transaction; choosing Cancel returns false.
			bool bMassVisible = false;
			Category categoryMass = ActiveView.Document.Settings.Categories[BuiltInCategory.OST_Mass];
			if (null != categoryMass)
			{
				bMassVisible = !ActiveView.GetCategoryHidden(categoryMass.Id);
			}
			
			if(!bMassVisible)
			{
                TaskDialog taskDialog = new TaskDialog( Properties.Resources.Title);
                taskDialog.TitleAutoPrefix = false;
				taskDialog.MainIcon = TaskDialogIcon.TaskDialogIconWarning;
				taskDialog.MainInstruction = Properties.Resources.MassSurfacesNotVisible;
				taskDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, Properties.Resources.TurnOnMasses);
				taskDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, Properties.Resources.Cancel, Properties.Resources.SwitchViewsForAnalysis);

				TaskDialogResult tdRet = taskDialog.Show();
				
				if(tdRet == TaskDialogResult.CommandLink1)
				{
					using (Transaction transaction = new Transaction(ActiveView.Document))
					{
                        transaction.Start( Properties.Resources.TurnOnMasses);
						ActiveView.SetCategoryHidden(categoryMass.Id, false);
						transaction.Commit();
						bMassVisible = true;
					}
				}
			}
			
			return bMassVisible;
		}

		/// <summary>
		/// A public method to induce selection of particular elements.
		/// </summary>
		/// <param name="selectedRefs">The references do be selected.</param>
		public void AddReferencesToSelection(IList<Autodesk.Revit.DB.Reference> selectedRefs)
		{
			// Selection is skipped while the view shows analysis results, meaning its spatial
			// field manager is visible with at least one registered result. Otherwise the elements
			// behind the references replace the current selection, and an empty list changes
			// nothing.
			bool resultsVisible = false;
			SpatialFieldManager sfm = SpatialFieldManager.GetSpatialFieldManager(ActiveView);
			if (null != sfm)
			{
				// Find out if a valid analysis view is present in the current view.
				IList<int> schemaIndexes = sfm.GetRegisteredResults();
				if (sfm.ResultsVisibleInView && 0 < schemaIndexes.Count)
				{
					resultsVisible = true;
				}
			}
			
			// Only select surfaces if the analysis view is not present in the current view.
			if (!resultsVisible)
			{
				IList<ElementId> selected = new List<ElementId>();
				foreach (Autodesk.Revit.DB.Reference reference in selectedRefs)
				{
					selected.Add(reference.ElementId);
				}

				if (selected.Count > 0)
				{
					using (Transaction transaction = new Transaction(ActiveView.Document))
					{
						// The selection change is wrapped in a transaction on the view's document.
						transaction.Start( Properties.Resources.TransactionGeneric);
						m_UIApp.ActiveUIDocument.Selection.SetElementIds(selected);
						transaction.Commit();
					}
				}
			}
		}

		/// <summary>
		/// A public method that can be called if a setting is changed. 
		/// </summary>
		public void UserSettingChanged()
		{
			// Without detail surfaces, any choice except mass faces falls back to user-defined
			// without raising a task, since the roof choice needs detail surfaces.
			if (!Properties.User.Default.IncludeDetailSurfaces && this.selectionSet_comboBox.SelectedIndex != 2)
			{
				SetSelectionSet(ESurfaceSelection.User);
			}
		}

		public void InvokeStudySettings()
		{
			// For PV the sun settings are forced to a full year before the form opens. The form is
			// filled from the fields and shown modally; on OK each change flag copies its own
			// group back: solar changes queue two tasks, study changes refresh results and copy
			// complexity, cost, panel and period, and results changes copy building and payback
			// values, save, and redraw the PV summary.
			if (this.comboBox_AnalysisType.SelectedIndex == (int)EAnalysisType.PVEnergyProduction)
			{
				CheckAndChangeSunSettings(m_ActiveView);
			}
			FormStudySettings studySettings = new FormStudySettings(this.comboBox_AnalysisType.SelectedIndex == (int)EAnalysisType.Insolation);
			Document doc = m_UIApp.ActiveUIDocument.Document;
			string weatherStationName = doc.SiteLocation.WeatherStationName;
			// Only the part before the first underscore of the weather station name is shown; a
			// name without one is shown whole.
			string [] weatherStation = weatherStationName.Split('_');
			studySettings.SetLocation(String.Format(Properties.Resources.WeatherDataString, weatherStation[0], doc.SiteLocation.PlaceName));
			IList<Autodesk.Revit.DB.Reference> validSelectedFaces = null;
			UIMemoryModel memoryModel = m_Model.UIMemoryModelMgr.GetMemoryModelForView(m_ActiveView);
			if (memoryModel != null)
			{
				validSelectedFaces = memoryModel.GetValidSelectedFaces();
			}
			
			studySettings.InitPanelTypes();
			studySettings.SetInfoForAnalysisGridSelection(m_calculationPtDistTable, validSelectedFaces, m_Model, complexityValue, m_ActiveView.Document.DisplayUnitSystem);
			studySettings.SetAnalysisPeriod(this.analysisPeriod);
			studySettings.SetBuildingArea(this.buildingArea);
			studySettings.SetBuildingEnergy(this.buildingEnergySelection, this.buildingEnergy);
			studySettings.SetEnergyCost(this.energyCost, this.escalation);
			studySettings.SetPanelType(this.panelType);
			studySettings.SetCoverage(this.coverage);
			studySettings.SetPaybackLimit(this.paybackLimit);

			if (studySettings.ShowDialog() == DialogResult.OK)
			{
				if (studySettings.SolarSettingsChanged)
				{
					m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.ChangeSolarCalculationMethod);
					m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.UserSettingChanged);
				}

				if (studySettings.StudySettingsChanged)
				{
					m_Model.ExternalEventMgr.Raise(ExternalEventTaskType.UpdateAnalysisResultsIfRequired, m_ActiveView, false);
					int tmpComplexity = studySettings.GetComplexity();
					if (tmpComplexity != complexityValue)
					{
						// should not need to recalculate analysis grid
						complexityValue = tmpComplexity;
					}
					energyCost = studySettings.GetEnergyCost();
					escalation = studySettings.GetEscalationPercent();
					panelType = studySettings.GetPanelType();
					if(studySettings.GetAnalysisPeriod() != analysisPeriod)
					{
						// Should not need to calculate analysis grid
						analysisPeriod = studySettings.GetAnalysisPeriod();
					}
				}

				if (studySettings.ResultsSettingsChanged)
				{
					buildingArea = studySettings.GetBuildingArea();
					buildingEnergy = studySettings.GetBuildingEnergy();
					buildingEnergySelection = (EBuildingEnergy)studySettings.GetBuildingEnergySelection();
					coverage = studySettings.GetCoverage();
					paybackLimit = studySettings.GetPaybackLimit();
					m_Model.SaveCalculationSettingToLastInsolationSupportedView(true);
					if (this.comboBox_AnalysisType.SelectedIndex == (int)EAnalysisType.PVEnergyProduction)
					{
						SetResultsSummaryText();
					}
				}
			}
			// Disposed explicitly, because a form shown with ShowDialog is not disposed when it
			// closes.
			studySettings.Dispose();
		}
        #endregion
        #endregion
	}
}
