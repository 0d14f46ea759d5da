/*
 * Provides a modal WinForms dialog for editing insolation study settings: location, analysis
 * period, building area and energy, energy cost and escalation, panel type, coverage, payback
 * limit and analysis grid density. The caller fills the controls through the Set methods and reads
 * them back through the Get methods, which return 0 for text that does not parse. Most setters
 * detach the control's change handler while writing, so loading values does not count as a user
 * edit. User edits raise one of three flags (solar, study or results) that the caller can inspect
 * after the dialog closes. SetInfoForAnalysisGridSelection must run before the grid estimate is
 * computed, because UpdatePointEstimation walks the selection and model it stores.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Autodesk.Ecotect.EcotectAPI;
using Autodesk.Revit.DB;
using Form = System.Windows.Forms.Form;
using Panel = System.Windows.Forms.Panel;

namespace InsolationAnalysis;

public class FormStudySettings : Form
{
	/// <summary>
	/// Set to true only when the gear-icon FormSettings dialog closes with OK.
	/// </summary>
	private bool solarSettingsChanged;

	public bool SolarSettingsChanged
	{
		get
		{
			return solarSettingsChanged;
		}
		set
		{
			solarSettingsChanged = value;
		}
	}

	/// <summary>
	/// Set by grid, panel type and period changes, and when the cost or escalation box loses focus.
	/// </summary>
	private bool studySettingsChanged;

	public bool StudySettingsChanged
	{
		get
		{
			return studySettingsChanged;
		}
		set
		{
			studySettingsChanged = value;
		}
	}

	/// <summary>
	/// Set by edits to coverage, payback, building area and energy, and the cost and escalation
	/// text.
	/// </summary>
	private bool resultsSettingsChanged;

	public bool ResultsSettingsChanged
	{
		get
		{
			return resultsSettingsChanged;
		}
		set
		{
			resultsSettingsChanged = value;
		}
	}

	/// <summary>
	/// When true, the period combo is editable and every building, economic and panel control is
	/// disabled. When false, the reverse holds and the period is forced to index 0.
	/// </summary>
	private bool customAnalysisSettings = true;

	private InsolationAnalysisModel m_Model;

	private DisplayUnit m_displayUnit;

	/// <summary>
	/// Maps a grid trackbar value to a point spacing. It stays null until
	/// SetInfoForAnalysisGridSelection supplies it.
	/// </summary>
	private Dictionary<int, double> m_calculationPtDistTable;

	private IList<Reference> m_selectObjects;

	private int m_pointEstimation;

	private ToolTip toolTip = new ToolTip();

	private IContainer components;

	private Panel panel5;

	private Controls.CustomTrackBar coverageTrackBar;

	private Label label_10;

	private Label label_100;

	private Label label_AnalysisGrid;

	private Panel panel6;

	private Controls.CustomTrackBar customTrackBar_PaybackLimit;

	private Label label_1;

	private Label label_50;

	private Button button_Apply;

	private PictureBox pictureBox_Settings;

	private Label analysisPeriodLabel;

	private Label label_PaybackFilter;

	private Label label_Coverage;

	private Panel panel10;

	private Label locationLabel;

	private Panel panel9;

	private ComboBox PanelTypeComboBox;

	private Panel panel8;

	private ComboBox analysisPeriodComboBox;

	private Panel panel7;

	private Controls.CustomTrackBar customTrackBar_AnalysisGrid;

	private Label label_Coarse;

	private Label label_Fine;

	private Panel panel4;

	private TextBox textBox_EnergyCost;

	private Label label_EnergyCostUnits;

	private TextBox textBox_EscalationPercent;

	private Label label_Escalation;

	private Label panelTypeLabel;

	private Label label_EnergyCost;

	private Panel panel2;

	private ComboBox comboBox_BuildingEnergy;

	private Label label_BuildingEnergyUnits;

	private TextBox textBox_BuildingEnergy;

	private Label label_BuildingEnergy;

	private Panel panel1;

	private ComboBox comboBox_BuildingArea;

	private TextBox textBox_BuildingArea;

	private Label label_BuildingAreaUnits;

	private Label buildingAreaLabel;

	private Label weatherDataLabel;

	private TableLayoutPanel tableLayoutPanel1;

	/// <summary>
	/// The flag is stored before InitializeComponent, and FormStudySettings_Load reads it later to
	/// choose which controls are enabled.
	/// </summary>
	public FormStudySettings(bool custom)
	{
		customAnalysisSettings = custom;
		InitializeComponent();
	}

	public void SetLocation(string location)
	{
		locationLabel.Text = location;
	}

	/// <summary>
	/// FullAnnual maps to combo index 0 and FromSunSettings to index 1. Any other value leaves the
	/// selection as it is. The helper keeps studySettingsChanged unset.
	/// </summary>
	public void SetAnalysisPeriod(EAnalysisPeriod period)
	{
		switch (period)
		{
		case EAnalysisPeriod.FromSunSettings:
			SetAnalysisPeriodComboBox(1);
			break;
		case EAnalysisPeriod.FullAnnual:
			SetAnalysisPeriodComboBox(0);
			break;
		}
	}

	/// <summary>
	/// N0 rounds to whole units and adds group separators. For example, 1234.6 shows as "1,235" in
	/// en-US. GetBuildingArea reads this back as 1235, because double.TryParse accepts thousands
	/// separators by default.
	/// </summary>
	public void SetBuildingArea(double area)
	{
		textBox_BuildingArea.TextChanged -= textBox_BuildingArea_TextChanged;
		textBox_BuildingArea.Text = area.ToString("N0");
		textBox_BuildingArea.TextChanged += textBox_BuildingArea_TextChanged;
	}

	public void SetBuildingEnergy(EBuildingEnergy energyOption, double energy)
	{
		textBox_BuildingEnergy.TextChanged -= textBox_BuildingEnergy_TextChanged;
		textBox_BuildingEnergy.Text = energy.ToString("N0");
		textBox_BuildingEnergy.TextChanged += textBox_BuildingEnergy_TextChanged;
		comboBox_BuildingEnergy.SelectedIndexChanged -= comboBox_BuildingEnergy_SelectedIndexChanged;
		// The enum value is used directly as the combo index. The units label is refreshed here
		// because the handler that normally does it is detached; the helper attaches it again.
		SetBuildingEnergyComboBox((int)energyOption);
		UpdateBuildingEnergyUnits();
	}

	/// <summary>
	/// Cost uses the current culture's currency format, which GetEnergyCost can parse back with
	/// NumberStyles.Currency. Escalation keeps one decimal place, so 2.25 shows as "2.3" in en-US.
	/// </summary>
	public void SetEnergyCost(double cost, double escalation)
	{
		textBox_EnergyCost.TextChanged -= textBox_EnergyCost_TextChanged;
		textBox_EnergyCost.Text = cost.ToString("C");
		textBox_EnergyCost.TextChanged += textBox_EnergyCost_TextChanged;
		textBox_EscalationPercent.TextChanged -= textBox_EscalationPercent_TextChanged;
		textBox_EscalationPercent.Text = escalation.ToString("N1");
		textBox_EscalationPercent.TextChanged += textBox_EscalationPercent_TextChanged;
	}

	/// <summary>
	/// Binding a DataSource replaces the designer's placeholder items and can change the selection,
	/// so the handler is detached to keep studySettingsChanged unset. If loading the list throws,
	/// the exception is swallowed and the combo keeps whatever items it had.
	/// </summary>
	public void InitPanelTypes()
	{
		try
		{
			PanelTypeComboBox.SelectedIndexChanged -= PanelTypeComboBox_SelectedIndexChanged;
			List<PVPanel> panelList = ResultsUtil.GetPanelList();
			PanelTypeComboBox.DataSource = panelList;
			PanelTypeComboBox.DisplayMember = "Name";
			PanelTypeComboBox.SelectedIndexChanged += PanelTypeComboBox_SelectedIndexChanged;
		}
		catch (Exception)
		{
		}
	}

	/// <summary>
	/// Unknown names, for which GetPanel returns null, leave the current selection untouched.
	/// </summary>
	public void SetPanelType(string paneltype)
	{
		PVPanel panel = ResultsUtil.GetPanel(paneltype);
		if (panel != null)
		{
			PanelTypeComboBox.SelectedIndexChanged -= PanelTypeComboBox_SelectedIndexChanged;
			PanelTypeComboBox.SelectedItem = panel;
			PanelTypeComboBox.SelectedIndexChanged += PanelTypeComboBox_SelectedIndexChanged;
		}
	}

	/// <summary>
	/// Unlike most setters, this leaves the ValueChanged handler attached. If the trackbar raises
	/// ValueChanged, the caption is refreshed and resultsSettingsChanged is set.
	/// </summary>
	public void SetCoverage(int coverage)
	{
		coverageTrackBar.Value = coverage;
	}

	public void SetPaybackLimit(int payback)
	{
		customTrackBar_PaybackLimit.Value = payback;
	}

	/// <summary>
	/// The result lies within CalculationSetting.MinComplexity to MaxComplexity, the range
	/// FormStudySettings_Load applies.
	/// </summary>
	public int GetComplexity()
	{
		return customTrackBar_AnalysisGrid.Value;
	}

	/// <summary>
	/// Index 0 is FullAnnual. Every other index, including -1 when nothing is selected, yields
	/// FromSunSettings.
	/// </summary>
	public EAnalysisPeriod GetAnalysisPeriod()
	{
		EAnalysisPeriod result;
		if (analysisPeriodComboBox.SelectedIndex == 0)
		{
			result = EAnalysisPeriod.FullAnnual;
		}
		else
		{
			result = EAnalysisPeriod.FromSunSettings;
		}
		return result;
	}

	public double GetBuildingArea()
	{
		double result = 0.0;
		if (!double.TryParse(textBox_BuildingArea.Text, out result))
		{
			result = 0.0;
		}
		return result;
	}

	/// <summary>
	/// The index pairs with EBuildingEnergy through the same int cast that SetBuildingEnergy uses.
	/// It is -1 when nothing is selected.
	/// </summary>
	public int GetBuildingEnergySelection()
	{
		return comboBox_BuildingEnergy.SelectedIndex;
	}

	public double GetBuildingEnergy()
	{
		double result = 0.0;
		if (!double.TryParse(textBox_BuildingEnergy.Text, out result))
		{
			result = 0.0;
		}
		return result;
	}

	public double GetEnergyCost()
	{
		double result = 0.0;
		if (!double.TryParse(textBox_EnergyCost.Text, NumberStyles.Currency, null, out result))
		{
			result = 0.0;
		}
		return result;
	}

	public double GetEscalationPercent()
	{
		double result = 0.0;
		if (!double.TryParse(textBox_EscalationPercent.Text, out result))
		{
			result = 0.0;
		}
		return result;
	}

	/// <summary>
	/// This returns the displayed text, which is the bound panel's Name because DisplayMember is
	/// "Name". That is the form SetPanelType expects.
	/// </summary>
	public string GetPanelType()
	{
		return PanelTypeComboBox.Text;
	}

	public int GetCoverage()
	{
		return coverageTrackBar.Value;
	}

	public int GetPaybackLimit()
	{
		return customTrackBar_PaybackLimit.Value;
	}

	/// <summary>
	/// The value is written with the handler detached, so studySettingsChanged stays false. The
	/// estimate is then computed once explicitly.
	/// </summary>
	public void SetInfoForAnalysisGridSelection(Dictionary<int, double> calculationPtDistTable, IList<Reference> selectObjects, InsolationAnalysisModel model, int complexity, DisplayUnit displayUnit)
	{
		m_calculationPtDistTable = calculationPtDistTable;
		m_selectObjects = selectObjects;
		m_Model = model;
		m_displayUnit = displayUnit;
		customTrackBar_AnalysisGrid.ValueChanged -= customTrackBar_AnalysisGrid_ValueChanged;
		customTrackBar_AnalysisGrid.Value = complexity;
		customTrackBar_AnalysisGrid.ValueChanged += customTrackBar_AnalysisGrid_ValueChanged;
		UpdatePointEstimation();
	}

	/// <summary>
	/// Sums the calculation point counts of every selected reference at the current grid value. The
	/// spacing is looked up in the table only when Count &gt;= Value, which assumes keys run from 1
	/// to Count. For example, with 5 entries a value of 3 reads key 3, while a value of 6 shows the
	/// unknown-spacing text. The summary is written into the trackbar's Text.
	/// </summary>
	public void UpdatePointEstimation()
	{
		m_pointEstimation = 0;
		string spacingText;
		// m_selectObjects and m_Model are used without null checks, so
		// SetInfoForAnalysisGridSelection must have run first.
		foreach (Reference selectObject in m_selectObjects)
		{
			IList<CalculationPoint> calculationPoints = m_Model.CalculationPointMgr.GetCalculationPoints(selectObject, customTrackBar_AnalysisGrid.Value);
			m_pointEstimation += calculationPoints.Count;
		}
		if (m_calculationPtDistTable != null && m_calculationPtDistTable.Count >= customTrackBar_AnalysisGrid.Value)
		{
			double spacing = m_calculationPtDistTable[customTrackBar_AnalysisGrid.Value];
			spacingText = MathUtility.GetValueWithUnitString(spacing, m_displayUnit);
		}
		else
		{
			spacingText = Properties.Resources.UnknownSpacingForDistanceWithUnits;
		}
		customTrackBar_AnalysisGrid.Text = string.Format(Properties.Resources.AnalysisPointsEstimate, spacingText, MathUtility.SetSigFigs(m_pointEstimation, 2));
	}

	/// <summary>
	/// The building area combo is set to index 0 silently. In non-custom mode the period is fixed
	/// to index 0, which is FullAnnual.
	/// </summary>
	private void FormStudySettings_Load(object sender, EventArgs e)
	{
		SetBuildingAreaComboBox(0);
		analysisPeriodComboBox.Enabled = customAnalysisSettings;
		if (!customAnalysisSettings)
		{
			SetAnalysisPeriodComboBox(0);
		}
		buildingAreaLabel.Enabled = !customAnalysisSettings;
		comboBox_BuildingArea.Enabled = !customAnalysisSettings;
		textBox_BuildingArea.Enabled = !customAnalysisSettings;
		label_BuildingEnergy.Enabled = !customAnalysisSettings;
		comboBox_BuildingEnergy.Enabled = !customAnalysisSettings;
		textBox_BuildingEnergy.Enabled = !customAnalysisSettings;
		label_EnergyCost.Enabled = !customAnalysisSettings;
		textBox_EnergyCost.Enabled = !customAnalysisSettings;
		label_EnergyCostUnits.Enabled = !customAnalysisSettings;
		textBox_EscalationPercent.Enabled = !customAnalysisSettings;
		label_Escalation.Enabled = !customAnalysisSettings;
		panelTypeLabel.Enabled = !customAnalysisSettings;
		PanelTypeComboBox.Enabled = !customAnalysisSettings;
		label_Coverage.Enabled = !customAnalysisSettings;
		coverageTrackBar.Enabled = !customAnalysisSettings;
		label_PaybackFilter.Enabled = !customAnalysisSettings;
		customTrackBar_PaybackLimit.Enabled = !customAnalysisSettings;
		// These bounds replace the designer's Minimum of 1.
		customTrackBar_AnalysisGrid.Minimum = CalculationSetting.MinComplexity;
		customTrackBar_AnalysisGrid.Maximum = CalculationSetting.MaxComplexity;
	}

	/// <summary>
	/// Each of these three helpers detaches its combo's handler around the index change, so
	/// programmatic selection raises no flag.
	/// </summary>
	private void SetBuildingAreaComboBox(int selectedIndex)
	{
		comboBox_BuildingArea.SelectedIndexChanged -= comboBox_BuildingArea_SelectedIndexChanged;
		comboBox_BuildingArea.SelectedIndex = selectedIndex;
		comboBox_BuildingArea.SelectedIndexChanged += comboBox_BuildingArea_SelectedIndexChanged;
	}

	private void SetBuildingEnergyComboBox(int selectedIndex)
	{
		comboBox_BuildingEnergy.SelectedIndexChanged -= comboBox_BuildingEnergy_SelectedIndexChanged;
		comboBox_BuildingEnergy.SelectedIndex = selectedIndex;
		comboBox_BuildingEnergy.SelectedIndexChanged += comboBox_BuildingEnergy_SelectedIndexChanged;
	}

	private void SetAnalysisPeriodComboBox(int selectedIndex)
	{
		analysisPeriodComboBox.SelectedIndexChanged -= analysisPeriodComboBox_SelectedIndexChanged;
		analysisPeriodComboBox.SelectedIndex = selectedIndex;
		analysisPeriodComboBox.SelectedIndexChanged += analysisPeriodComboBox_SelectedIndexChanged;
	}

	private void SetCursor(bool clickable)
	{
		if (clickable)
		{
			base.Cursor = Cursors.Hand;
		}
		else
		{
			base.Cursor = Cursors.Default;
		}
	}

	private void coverageTrackBar_ValueChanged(object sender, EventArgs e)
	{
		coverageTrackBar.Text = string.Format(Properties.Resources.PanelCoverageDetailLabel, coverageTrackBar.Value);
		resultsSettingsChanged = true;
	}

	private void customTrackBar_PaybackLimit_ValueChanged(object sender, EventArgs e)
	{
		customTrackBar_PaybackLimit.Text = string.Format(Properties.Resources.PaybackLimit, customTrackBar_PaybackLimit.Value);
		resultsSettingsChanged = true;
	}

	/// <summary>
	/// The table value is truncated to int for Distance, so 2.7 becomes 2. With no table, no flag
	/// is set, but the estimate is still refreshed.
	/// </summary>
	private void customTrackBar_AnalysisGrid_ValueChanged(object sender, EventArgs e)
	{
		if (m_calculationPtDistTable != null)
		{
			customTrackBar_AnalysisGrid.Distance = (int)m_calculationPtDistTable[customTrackBar_AnalysisGrid.Value];
			studySettingsChanged = true;
		}
		UpdatePointEstimation();
	}

	/// <summary>
	/// Cancelling the settings dialog leaves the flag unchanged.
	/// </summary>
	private void pictureBox_Settings_Click(object sender, EventArgs e)
	{
		if (new FormSettings().ShowDialog() == DialogResult.OK)
		{
			solarSettingsChanged = true;
		}
	}

	private void pictureBox_Settings_MouseEnter(object sender, EventArgs e)
	{
		SetCursor(true);
	}

	private void pictureBox_Settings_MouseLeave(object sender, EventArgs e)
	{
		SetCursor(false);
	}

	private void pictureBox_Settings_MouseHover(object sender, EventArgs e)
	{
		toolTip.SetToolTip(pictureBox_Settings, Properties.Resources.TooltipSettings);
	}

	private void locationLabel_MouseHover(object sender, EventArgs e)
	{
		toolTip.SetToolTip(locationLabel, Properties.Resources.ToolTipLocation);
	}

	/// <summary>
	/// The button closes the dialog through the DialogResult.OK set in InitializeComponent, so this
	/// handler has no work to do.
	/// </summary>
	private void button_Apply_Click(object sender, EventArgs e)
	{
	}

	private void comboBox_BuildingArea_SelectedIndexChanged(object sender, EventArgs e)
	{
		resultsSettingsChanged = true;
	}

	/// <summary>
	/// The units label must follow the selection, because SetBuildingEnergy and this handler are
	/// the only places that update it.
	/// </summary>
	private void comboBox_BuildingEnergy_SelectedIndexChanged(object sender, EventArgs e)
	{
		resultsSettingsChanged = true;
		UpdateBuildingEnergyUnits();
	}

	/// <summary>
	/// Index 0 shows the per-year label. Any other index, including -1, shows the
	/// per-square-metre-per-year label.
	/// </summary>
	private void UpdateBuildingEnergyUnits()
	{
		if (comboBox_BuildingEnergy.SelectedIndex == 0)
		{
			label_BuildingEnergyUnits.Text = Properties.Resources.KiloWattsPerYearLabel;
		}
		else
		{
			label_BuildingEnergyUnits.Text = Properties.Resources.KilowattsPerMeterSquarePerYearLabel;
		}
	}

	/// <summary>
	/// A TextChanged event raised while a setter has the handler detached does not reach these
	/// handlers.
	/// </summary>
	private void textBox_BuildingArea_TextChanged(object sender, EventArgs e)
	{
		resultsSettingsChanged = true;
	}

	private void textBox_BuildingEnergy_TextChanged(object sender, EventArgs e)
	{
		resultsSettingsChanged = true;
	}

	private void textBox_EnergyCost_TextChanged(object sender, EventArgs e)
	{
		resultsSettingsChanged = true;
	}

	private void textBox_EscalationPercent_TextChanged(object sender, EventArgs e)
	{
		resultsSettingsChanged = true;
	}

	private void PanelTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
	{
		studySettingsChanged = true;
	}

	/// <summary>
	/// Parsable text is rewritten in currency format. For example, "12.5" becomes "$12.50" in
	/// en-US, which also fires TextChanged. The study flag is set on every leave, even when nothing
	/// was edited.
	/// </summary>
	private void textBox_EnergyCost_Leave(object sender, EventArgs e)
	{
		double result = 0.0;
		if (double.TryParse(textBox_EnergyCost.Text, NumberStyles.Currency, null, out result))
		{
			textBox_EnergyCost.Text = result.ToString("C");
		}
		studySettingsChanged = true;
	}

	/// <summary>
	/// Rewriting the text in N0 format fires TextChanged whenever the text differs, which sets
	/// resultsSettingsChanged. Unparsable text is left as typed.
	/// </summary>
	private void textBox_BuildingArea_Leave(object sender, EventArgs e)
	{
		double result = 0.0;
		if (double.TryParse(textBox_BuildingArea.Text, out result))
		{
			textBox_BuildingArea.Text = result.ToString("N0");
		}
	}

	private void textBox_BuildingEnergy_Leave(object sender, EventArgs e)
	{
		double result = 0.0;
		if (double.TryParse(textBox_BuildingEnergy.Text, out result))
		{
			textBox_BuildingEnergy.Text = result.ToString("N0");
		}
	}

	/// <summary>
	/// Leaving the box marks the study as changed even when the value did not change.
	/// </summary>
	private void textBox_EscalationPercent_Leave(object sender, EventArgs e)
	{
		studySettingsChanged = true;
	}

	private void analysisPeriodComboBox_SelectedIndexChanged(object sender, EventArgs e)
	{
		studySettingsChanged = true;
	}

	private void ShowTooltip(Control control, string tooltip)
	{
		toolTip.SetToolTip(control, tooltip);
	}

	private void textBox_BuildingEnergy_MouseHover(object sender, EventArgs e)
	{
		ShowTooltip(textBox_BuildingEnergy, Properties.Resources.TooltipBuildingEnergy);
	}

	private void textBox_EnergyCost_MouseHover(object sender, EventArgs e)
	{
		ShowTooltip(textBox_EnergyCost, Properties.Resources.TooltipEnergyCost);
	}

	private void textBox_EscalationPercent_MouseHover(object sender, EventArgs e)
	{
		ShowTooltip(textBox_EscalationPercent, Properties.Resources.TooltipEscalation);
	}

	private void coverageTrackBar_MouseHover(object sender, EventArgs e)
	{
		ShowTooltip(coverageTrackBar, Properties.Resources.TooltipCoverage);
	}

	private void customTrackBar_PaybackLimit_MouseHover(object sender, EventArgs e)
	{
		ShowTooltip(customTrackBar_PaybackLimit, Properties.Resources.TooltipPaybackFilter);
	}

	/// <summary>
	/// components is null unless the designer added container-owned components, hence the check.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Builds the layout from the localized resources. Table rows 0 to 8 hold location, period,
	/// area, energy, cost, panel type, coverage, payback and grid. The coverage trackbar runs from
	/// 10 and starts at 100, and the payback trackbar runs from 1 to 50. The coverage value is
	/// assigned before its ValueChanged handler is attached, so construction raises no flag.
	/// </summary>
	private void InitializeComponent()
	{
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InsolationAnalysis.FormStudySettings));
		this.panel5 = new System.Windows.Forms.Panel();
		this.label_10 = new System.Windows.Forms.Label();
		this.label_100 = new System.Windows.Forms.Label();
		this.label_AnalysisGrid = new System.Windows.Forms.Label();
		this.panel6 = new System.Windows.Forms.Panel();
		this.label_1 = new System.Windows.Forms.Label();
		this.label_50 = new System.Windows.Forms.Label();
		this.button_Apply = new System.Windows.Forms.Button();
		this.pictureBox_Settings = new System.Windows.Forms.PictureBox();
		this.analysisPeriodLabel = new System.Windows.Forms.Label();
		this.label_PaybackFilter = new System.Windows.Forms.Label();
		this.label_Coverage = new System.Windows.Forms.Label();
		this.panel10 = new System.Windows.Forms.Panel();
		this.locationLabel = new System.Windows.Forms.Label();
		this.panel9 = new System.Windows.Forms.Panel();
		this.PanelTypeComboBox = new System.Windows.Forms.ComboBox();
		this.panel8 = new System.Windows.Forms.Panel();
		this.analysisPeriodComboBox = new System.Windows.Forms.ComboBox();
		this.panel7 = new System.Windows.Forms.Panel();
		this.label_Coarse = new System.Windows.Forms.Label();
		this.label_Fine = new System.Windows.Forms.Label();
		this.panel4 = new System.Windows.Forms.Panel();
		this.textBox_EnergyCost = new System.Windows.Forms.TextBox();
		this.label_EnergyCostUnits = new System.Windows.Forms.Label();
		this.textBox_EscalationPercent = new System.Windows.Forms.TextBox();
		this.label_Escalation = new System.Windows.Forms.Label();
		this.panelTypeLabel = new System.Windows.Forms.Label();
		this.label_EnergyCost = new System.Windows.Forms.Label();
		this.panel2 = new System.Windows.Forms.Panel();
		this.comboBox_BuildingEnergy = new System.Windows.Forms.ComboBox();
		this.label_BuildingEnergyUnits = new System.Windows.Forms.Label();
		this.textBox_BuildingEnergy = new System.Windows.Forms.TextBox();
		this.label_BuildingEnergy = new System.Windows.Forms.Label();
		this.panel1 = new System.Windows.Forms.Panel();
		this.comboBox_BuildingArea = new System.Windows.Forms.ComboBox();
		this.textBox_BuildingArea = new System.Windows.Forms.TextBox();
		this.label_BuildingAreaUnits = new System.Windows.Forms.Label();
		this.buildingAreaLabel = new System.Windows.Forms.Label();
		this.weatherDataLabel = new System.Windows.Forms.Label();
		this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
		this.customTrackBar_PaybackLimit = new InsolationAnalysis.Controls.CustomTrackBar();
		this.customTrackBar_AnalysisGrid = new InsolationAnalysis.Controls.CustomTrackBar();
		this.coverageTrackBar = new InsolationAnalysis.Controls.CustomTrackBar();
		this.panel5.SuspendLayout();
		this.panel6.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)this.pictureBox_Settings).BeginInit();
		this.panel10.SuspendLayout();
		this.panel9.SuspendLayout();
		this.panel8.SuspendLayout();
		this.panel7.SuspendLayout();
		this.panel4.SuspendLayout();
		this.panel2.SuspendLayout();
		this.panel1.SuspendLayout();
		this.tableLayoutPanel1.SuspendLayout();
		base.SuspendLayout();
		resources.ApplyResources(this.panel5, "panel5");
		this.panel5.Controls.Add(this.coverageTrackBar);
		this.panel5.Controls.Add(this.label_10);
		this.panel5.Controls.Add(this.label_100);
		this.panel5.Name = "panel5";
		resources.ApplyResources(this.label_10, "label_10");
		this.label_10.Name = "label_10";
		resources.ApplyResources(this.label_100, "label_100");
		this.label_100.BackColor = System.Drawing.Color.Transparent;
		this.label_100.Name = "label_100";
		resources.ApplyResources(this.label_AnalysisGrid, "label_AnalysisGrid");
		this.label_AnalysisGrid.Name = "label_AnalysisGrid";
		resources.ApplyResources(this.panel6, "panel6");
		this.panel6.Controls.Add(this.customTrackBar_PaybackLimit);
		this.panel6.Controls.Add(this.label_1);
		this.panel6.Controls.Add(this.label_50);
		this.panel6.Name = "panel6";
		resources.ApplyResources(this.label_1, "label_1");
		this.label_1.Name = "label_1";
		resources.ApplyResources(this.label_50, "label_50");
		this.label_50.Name = "label_50";
		resources.ApplyResources(this.button_Apply, "button_Apply");
		this.button_Apply.DialogResult = System.Windows.Forms.DialogResult.OK;
		this.button_Apply.Name = "button_Apply";
		this.button_Apply.UseVisualStyleBackColor = true;
		this.button_Apply.Click += new System.EventHandler(button_Apply_Click);
		resources.ApplyResources(this.pictureBox_Settings, "pictureBox_Settings");
		this.pictureBox_Settings.Cursor = System.Windows.Forms.Cursors.Hand;
		this.pictureBox_Settings.Image = Properties.Resources.gear;
		this.pictureBox_Settings.Name = "pictureBox_Settings";
		this.pictureBox_Settings.TabStop = false;
		this.pictureBox_Settings.Click += new System.EventHandler(pictureBox_Settings_Click);
		this.pictureBox_Settings.MouseEnter += new System.EventHandler(pictureBox_Settings_MouseEnter);
		this.pictureBox_Settings.MouseLeave += new System.EventHandler(pictureBox_Settings_MouseLeave);
		this.pictureBox_Settings.MouseHover += new System.EventHandler(pictureBox_Settings_MouseHover);
		resources.ApplyResources(this.analysisPeriodLabel, "analysisPeriodLabel");
		this.analysisPeriodLabel.Name = "analysisPeriodLabel";
		resources.ApplyResources(this.label_PaybackFilter, "label_PaybackFilter");
		this.label_PaybackFilter.Name = "label_PaybackFilter";
		resources.ApplyResources(this.label_Coverage, "label_Coverage");
		this.label_Coverage.Name = "label_Coverage";
		resources.ApplyResources(this.panel10, "panel10");
		this.panel10.Controls.Add(this.locationLabel);
		this.panel10.Name = "panel10";
		resources.ApplyResources(this.locationLabel, "locationLabel");
		this.locationLabel.Name = "locationLabel";
		this.locationLabel.MouseHover += new System.EventHandler(locationLabel_MouseHover);
		resources.ApplyResources(this.panel9, "panel9");
		this.panel9.Controls.Add(this.PanelTypeComboBox);
		this.panel9.Name = "panel9";
		resources.ApplyResources(this.PanelTypeComboBox, "PanelTypeComboBox");
		this.PanelTypeComboBox.FormattingEnabled = true;
		this.PanelTypeComboBox.Items.AddRange(new object[3]
		{
			resources.GetString("PanelTypeComboBox.Items"),
			resources.GetString("PanelTypeComboBox.Items1"),
			resources.GetString("PanelTypeComboBox.Items2")
		});
		this.PanelTypeComboBox.Name = "PanelTypeComboBox";
		this.PanelTypeComboBox.SelectedIndexChanged += new System.EventHandler(PanelTypeComboBox_SelectedIndexChanged);
		resources.ApplyResources(this.panel8, "panel8");
		this.panel8.Controls.Add(this.analysisPeriodComboBox);
		this.panel8.Name = "panel8";
		resources.ApplyResources(this.analysisPeriodComboBox, "analysisPeriodComboBox");
		this.analysisPeriodComboBox.FormattingEnabled = true;
		this.analysisPeriodComboBox.Items.AddRange(new object[2]
		{
			resources.GetString("analysisPeriodComboBox.Items"),
			resources.GetString("analysisPeriodComboBox.Items1")
		});
		this.analysisPeriodComboBox.Name = "analysisPeriodComboBox";
		this.analysisPeriodComboBox.SelectedIndexChanged += new System.EventHandler(analysisPeriodComboBox_SelectedIndexChanged);
		resources.ApplyResources(this.panel7, "panel7");
		this.panel7.Controls.Add(this.customTrackBar_AnalysisGrid);
		this.panel7.Controls.Add(this.label_Coarse);
		this.panel7.Controls.Add(this.label_Fine);
		this.panel7.Name = "panel7";
		resources.ApplyResources(this.label_Coarse, "label_Coarse");
		this.label_Coarse.BackColor = System.Drawing.Color.Transparent;
		this.label_Coarse.Name = "label_Coarse";
		resources.ApplyResources(this.label_Fine, "label_Fine");
		this.label_Fine.Name = "label_Fine";
		resources.ApplyResources(this.panel4, "panel4");
		this.panel4.Controls.Add(this.textBox_EnergyCost);
		this.panel4.Controls.Add(this.label_EnergyCostUnits);
		this.panel4.Controls.Add(this.textBox_EscalationPercent);
		this.panel4.Controls.Add(this.label_Escalation);
		this.panel4.Name = "panel4";
		resources.ApplyResources(this.textBox_EnergyCost, "textBox_EnergyCost");
		this.textBox_EnergyCost.Name = "textBox_EnergyCost";
		this.textBox_EnergyCost.TextChanged += new System.EventHandler(textBox_EnergyCost_TextChanged);
		this.textBox_EnergyCost.Leave += new System.EventHandler(textBox_EnergyCost_Leave);
		this.textBox_EnergyCost.MouseHover += new System.EventHandler(textBox_EnergyCost_MouseHover);
		resources.ApplyResources(this.label_EnergyCostUnits, "label_EnergyCostUnits");
		this.label_EnergyCostUnits.Name = "label_EnergyCostUnits";
		resources.ApplyResources(this.textBox_EscalationPercent, "textBox_EscalationPercent");
		this.textBox_EscalationPercent.Name = "textBox_EscalationPercent";
		this.textBox_EscalationPercent.TextChanged += new System.EventHandler(textBox_EscalationPercent_TextChanged);
		this.textBox_EscalationPercent.Leave += new System.EventHandler(textBox_EscalationPercent_Leave);
		this.textBox_EscalationPercent.MouseHover += new System.EventHandler(textBox_EscalationPercent_MouseHover);
		resources.ApplyResources(this.label_Escalation, "label_Escalation");
		this.label_Escalation.Name = "label_Escalation";
		resources.ApplyResources(this.panelTypeLabel, "panelTypeLabel");
		this.panelTypeLabel.Name = "panelTypeLabel";
		resources.ApplyResources(this.label_EnergyCost, "label_EnergyCost");
		this.label_EnergyCost.Name = "label_EnergyCost";
		resources.ApplyResources(this.panel2, "panel2");
		this.panel2.Controls.Add(this.comboBox_BuildingEnergy);
		this.panel2.Controls.Add(this.label_BuildingEnergyUnits);
		this.panel2.Controls.Add(this.textBox_BuildingEnergy);
		this.panel2.Name = "panel2";
		this.comboBox_BuildingEnergy.FormattingEnabled = true;
		this.comboBox_BuildingEnergy.Items.AddRange(new object[2]
		{
			resources.GetString("comboBox_BuildingEnergy.Items"),
			resources.GetString("comboBox_BuildingEnergy.Items1")
		});
		resources.ApplyResources(this.comboBox_BuildingEnergy, "comboBox_BuildingEnergy");
		this.comboBox_BuildingEnergy.Name = "comboBox_BuildingEnergy";
		this.comboBox_BuildingEnergy.SelectedIndexChanged += new System.EventHandler(comboBox_BuildingEnergy_SelectedIndexChanged);
		resources.ApplyResources(this.label_BuildingEnergyUnits, "label_BuildingEnergyUnits");
		this.label_BuildingEnergyUnits.Name = "label_BuildingEnergyUnits";
		resources.ApplyResources(this.textBox_BuildingEnergy, "textBox_BuildingEnergy");
		this.textBox_BuildingEnergy.Name = "textBox_BuildingEnergy";
		this.textBox_BuildingEnergy.TextChanged += new System.EventHandler(textBox_BuildingEnergy_TextChanged);
		this.textBox_BuildingEnergy.Leave += new System.EventHandler(textBox_BuildingEnergy_Leave);
		this.textBox_BuildingEnergy.MouseHover += new System.EventHandler(textBox_BuildingEnergy_MouseHover);
		resources.ApplyResources(this.label_BuildingEnergy, "label_BuildingEnergy");
		this.label_BuildingEnergy.Name = "label_BuildingEnergy";
		resources.ApplyResources(this.panel1, "panel1");
		this.panel1.Controls.Add(this.comboBox_BuildingArea);
		this.panel1.Controls.Add(this.textBox_BuildingArea);
		this.panel1.Controls.Add(this.label_BuildingAreaUnits);
		this.panel1.Name = "panel1";
		this.comboBox_BuildingArea.FormattingEnabled = true;
		this.comboBox_BuildingArea.Items.AddRange(new object[1] { resources.GetString("comboBox_BuildingArea.Items") });
		resources.ApplyResources(this.comboBox_BuildingArea, "comboBox_BuildingArea");
		this.comboBox_BuildingArea.Name = "comboBox_BuildingArea";
		this.comboBox_BuildingArea.SelectedIndexChanged += new System.EventHandler(comboBox_BuildingArea_SelectedIndexChanged);
		resources.ApplyResources(this.textBox_BuildingArea, "textBox_BuildingArea");
		this.textBox_BuildingArea.Name = "textBox_BuildingArea";
		this.textBox_BuildingArea.TextChanged += new System.EventHandler(textBox_BuildingArea_TextChanged);
		this.textBox_BuildingArea.Leave += new System.EventHandler(textBox_BuildingArea_Leave);
		resources.ApplyResources(this.label_BuildingAreaUnits, "label_BuildingAreaUnits");
		this.label_BuildingAreaUnits.Name = "label_BuildingAreaUnits";
		resources.ApplyResources(this.buildingAreaLabel, "buildingAreaLabel");
		this.buildingAreaLabel.Name = "buildingAreaLabel";
		resources.ApplyResources(this.weatherDataLabel, "weatherDataLabel");
		this.weatherDataLabel.Name = "weatherDataLabel";
		resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
		this.tableLayoutPanel1.Controls.Add(this.weatherDataLabel, 0, 0);
		this.tableLayoutPanel1.Controls.Add(this.panel6, 1, 7);
		this.tableLayoutPanel1.Controls.Add(this.panel7, 1, 8);
		this.tableLayoutPanel1.Controls.Add(this.panel5, 1, 6);
		this.tableLayoutPanel1.Controls.Add(this.panel1, 1, 2);
		this.tableLayoutPanel1.Controls.Add(this.panel10, 1, 0);
		this.tableLayoutPanel1.Controls.Add(this.panel2, 1, 3);
		this.tableLayoutPanel1.Controls.Add(this.analysisPeriodLabel, 0, 1);
		this.tableLayoutPanel1.Controls.Add(this.panel9, 1, 5);
		this.tableLayoutPanel1.Controls.Add(this.label_AnalysisGrid, 0, 8);
		this.tableLayoutPanel1.Controls.Add(this.panel4, 1, 4);
		this.tableLayoutPanel1.Controls.Add(this.panel8, 1, 1);
		this.tableLayoutPanel1.Controls.Add(this.label_Coverage, 0, 6);
		this.tableLayoutPanel1.Controls.Add(this.panelTypeLabel, 0, 5);
		this.tableLayoutPanel1.Controls.Add(this.buildingAreaLabel, 0, 2);
		this.tableLayoutPanel1.Controls.Add(this.label_BuildingEnergy, 0, 3);
		this.tableLayoutPanel1.Controls.Add(this.label_EnergyCost, 0, 4);
		this.tableLayoutPanel1.Controls.Add(this.label_PaybackFilter, 0, 7);
		this.tableLayoutPanel1.Name = "tableLayoutPanel1";
		this.customTrackBar_PaybackLimit.BackColor = System.Drawing.Color.White;
		this.customTrackBar_PaybackLimit.ColorSchema = InsolationAnalysis.Controls.CustomTrackBar.ColorSchemas.Default;
		this.customTrackBar_PaybackLimit.Distance = 50;
		this.customTrackBar_PaybackLimit.LargeChange = 2u;
		resources.ApplyResources(this.customTrackBar_PaybackLimit, "customTrackBar_PaybackLimit");
		this.customTrackBar_PaybackLimit.Maximum = 50;
		this.customTrackBar_PaybackLimit.Minimum = 1;
		this.customTrackBar_PaybackLimit.Name = "customTrackBar_PaybackLimit";
		this.customTrackBar_PaybackLimit.SmallChange = 1u;
		this.customTrackBar_PaybackLimit.ThumbSize = 1;
		this.customTrackBar_PaybackLimit.TrackBarBorderColor = System.Drawing.Color.Gray;
		this.customTrackBar_PaybackLimit.TrackBarInnerColor = System.Drawing.Color.White;
		this.customTrackBar_PaybackLimit.TrackBarOuterColor = System.Drawing.Color.White;
		this.customTrackBar_PaybackLimit.ValueChanged += new System.EventHandler(customTrackBar_PaybackLimit_ValueChanged);
		this.customTrackBar_PaybackLimit.MouseHover += new System.EventHandler(customTrackBar_PaybackLimit_MouseHover);
		this.customTrackBar_AnalysisGrid.BackColor = System.Drawing.Color.White;
		this.customTrackBar_AnalysisGrid.ColorSchema = InsolationAnalysis.Controls.CustomTrackBar.ColorSchemas.Default;
		this.customTrackBar_AnalysisGrid.Distance = 50;
		this.customTrackBar_AnalysisGrid.LargeChange = 2u;
		resources.ApplyResources(this.customTrackBar_AnalysisGrid, "customTrackBar_AnalysisGrid");
		this.customTrackBar_AnalysisGrid.Minimum = 1;
		this.customTrackBar_AnalysisGrid.Name = "customTrackBar_AnalysisGrid";
		this.customTrackBar_AnalysisGrid.SmallChange = 1u;
		this.customTrackBar_AnalysisGrid.ThumbSize = 1;
		this.customTrackBar_AnalysisGrid.TrackBarBorderColor = System.Drawing.Color.Gray;
		this.customTrackBar_AnalysisGrid.TrackBarInnerColor = System.Drawing.Color.White;
		this.customTrackBar_AnalysisGrid.TrackBarOuterColor = System.Drawing.Color.White;
		this.customTrackBar_AnalysisGrid.ValueChanged += new System.EventHandler(customTrackBar_AnalysisGrid_ValueChanged);
		this.coverageTrackBar.BackColor = System.Drawing.Color.Transparent;
		this.coverageTrackBar.ColorSchema = InsolationAnalysis.Controls.CustomTrackBar.ColorSchemas.Default;
		this.coverageTrackBar.Distance = 50;
		this.coverageTrackBar.LargeChange = 2u;
		resources.ApplyResources(this.coverageTrackBar, "coverageTrackBar");
		this.coverageTrackBar.Minimum = 10;
		this.coverageTrackBar.Name = "coverageTrackBar";
		this.coverageTrackBar.SmallChange = 1u;
		this.coverageTrackBar.ThumbSize = 1;
		this.coverageTrackBar.TrackBarBorderColor = System.Drawing.Color.Gray;
		this.coverageTrackBar.TrackBarInnerColor = System.Drawing.Color.White;
		this.coverageTrackBar.TrackBarOuterColor = System.Drawing.Color.White;
		this.coverageTrackBar.Value = 100;
		this.coverageTrackBar.ValueChanged += new System.EventHandler(coverageTrackBar_ValueChanged);
		this.coverageTrackBar.MouseHover += new System.EventHandler(coverageTrackBar_MouseHover);
		resources.ApplyResources(this, "$this");
		base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.BackColor = System.Drawing.Color.White;
		base.Controls.Add(this.button_Apply);
		base.Controls.Add(this.pictureBox_Settings);
		base.Controls.Add(this.tableLayoutPanel1);
		base.HelpButton = true;
		base.MaximizeBox = false;
		base.MinimizeBox = false;
		base.Name = "FormStudySettings";
		base.ShowIcon = false;
		base.Load += new System.EventHandler(FormStudySettings_Load);
		this.panel5.ResumeLayout(false);
		this.panel5.PerformLayout();
		this.panel6.ResumeLayout(false);
		this.panel6.PerformLayout();
		((System.ComponentModel.ISupportInitialize)this.pictureBox_Settings).EndInit();
		this.panel10.ResumeLayout(false);
		this.panel10.PerformLayout();
		this.panel9.ResumeLayout(false);
		this.panel8.ResumeLayout(false);
		this.panel7.ResumeLayout(false);
		this.panel7.PerformLayout();
		this.panel4.ResumeLayout(false);
		this.panel4.PerformLayout();
		this.panel2.ResumeLayout(false);
		this.panel2.PerformLayout();
		this.panel1.ResumeLayout(false);
		this.panel1.PerformLayout();
		this.tableLayoutPanel1.ResumeLayout(false);
		this.tableLayoutPanel1.PerformLayout();
		base.ResumeLayout(false);
		base.PerformLayout();
	}
}
