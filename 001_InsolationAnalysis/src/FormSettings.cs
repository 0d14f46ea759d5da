/*
 * A modal dialog that loads two user settings into two pairs of radio buttons and writes them back
 * only on OK; Cancel leaves them as they were.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using InsolationAnalysis.Properties;

namespace InsolationAnalysis
{
    /// <summary>
    /// Edits the user settings: the surfaces offered for selection (masses only, or masses and
    /// detailed surfaces) and the calculation method (fast or precise). OK saves them.
    /// </summary>
    public class FormSettings : System.Windows.Forms.Form
    {
        private RadioButton radioButton_Mass;
        private RadioButton radioButton_MassDetail;
        private RadioButton radioButton_Fast;
        private RadioButton radioButton_Precise;

        public FormSettings()
        {
            InitializeComponent();
            // Each pair sits in its own group box, so the pairs toggle independently and checking
            // one button unchecks its partner.
            radioButton_MassDetail.Checked = User.Default.IncludeDetailSurfaces;
            radioButton_Mass.Checked = !User.Default.IncludeDetailSurfaces;
            radioButton_Fast.Checked = User.Default.SmartFastCalc;
            radioButton_Precise.Checked = !User.Default.SmartFastCalc;
        }

        private void button_OK_Click(object sender, EventArgs e)
        {
            User.Default.IncludeDetailSurfaces = radioButton_MassDetail.Checked;
            // Only CalculationSetting objects created afterwards see this; their constructor picks
            // METHOD_PROXY when it is true and METHOD_RAYCAST otherwise.
            User.Default.SmartFastCalc = radioButton_Fast.Checked;
            User.Default.Save();
        }

        private void InitializeComponent()
        {
            GroupBox groupBox_Surfaces = new GroupBox();
            GroupBox groupBox_Calculation = new GroupBox();
            radioButton_Mass = new RadioButton();
            radioButton_MassDetail = new RadioButton();
            radioButton_Fast = new RadioButton();
            radioButton_Precise = new RadioButton();
            Button button_OK = new Button();
            Button button_Cancel = new Button();

            groupBox_Surfaces.Location = new Point(12, 12);
            groupBox_Surfaces.Size = new Size(300, 76);
            radioButton_Mass.Text = Resources.Mass;
            radioButton_Mass.Location = new Point(12, 20);
            radioButton_Mass.AutoSize = true;
            radioButton_MassDetail.Text = Resources.MassDetail;
            radioButton_MassDetail.Location = new Point(12, 46);
            radioButton_MassDetail.AutoSize = true;
            groupBox_Surfaces.Controls.Add(radioButton_Mass);
            groupBox_Surfaces.Controls.Add(radioButton_MassDetail);

            groupBox_Calculation.Location = new Point(12, 96);
            groupBox_Calculation.Size = new Size(300, 76);
            radioButton_Fast.Text = Resources.EnumCalcPerezCumulativeSky;
            radioButton_Fast.Location = new Point(12, 20);
            radioButton_Fast.AutoSize = true;
            radioButton_Precise.Text = Resources.EnumCalcPerezInsolation;
            radioButton_Precise.Location = new Point(12, 46);
            radioButton_Precise.AutoSize = true;
            groupBox_Calculation.Controls.Add(radioButton_Fast);
            groupBox_Calculation.Controls.Add(radioButton_Precise);

            button_OK.Text = Resources.QueryYes;
            button_OK.DialogResult = DialogResult.OK;
            button_OK.Location = new Point(156, 184);
            button_OK.Size = new Size(75, 25);
            button_OK.Click += new EventHandler(button_OK_Click);
            button_Cancel.Text = Resources.Cancel;
            button_Cancel.DialogResult = DialogResult.Cancel;
            button_Cancel.Location = new Point(237, 184);
            button_Cancel.Size = new Size(75, 25);

            Text = Resources.TooltipSettings;
            ClientSize = new Size(324, 221);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            AcceptButton = button_OK;
            CancelButton = button_Cancel;
            Controls.Add(groupBox_Surfaces);
            Controls.Add(groupBox_Calculation);
            Controls.Add(button_OK);
            Controls.Add(button_Cancel);
        }
    }
}
