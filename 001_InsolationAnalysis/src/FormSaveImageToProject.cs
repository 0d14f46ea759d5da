/*
 * A modal dialog that proposes an image view name, lets the user pick one of four resolutions and
 * shows the resulting image size. The combo's items are in the same order as s_resolutions,
 * because the selected index indexes that array directly. OK applies the chosen resolution to the
 * manager and keeps the dialog open while the manager rejects the name.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using InsolationAnalysis.Properties;
using Form = System.Windows.Forms.Form;

namespace InsolationAnalysis
{
    /// <summary>
    /// Asks for the name and resolution of the image view that SaveImageToProjectMgr saves into
    /// the project. On OK the manager's export options hold both.
    /// </summary>
    public class FormSaveImageToProject : Form
    {
        private static readonly ImageResolution[] s_resolutions = { ImageResolution.DPI_72, ImageResolution.DPI_150, ImageResolution.DPI_300, ImageResolution.DPI_600 };

        private Document m_doc;
        private SaveImageToProjectMgr m_mgr;
        private TextBox textBox_Name;
        private ComboBox comboBox_Resolution;
        private Label label_ImageSize;

        public FormSaveImageToProject(Document doc, SaveImageToProjectMgr mgr)
        {
            m_doc = doc;
            m_mgr = mgr;
            InitializeComponent();
            m_mgr.ResetCache();
            textBox_Name.Text = m_mgr.GetValidImageViewName(m_doc);
            // Moving from no selection to index 0 raises SelectedIndexChanged, so the size label
            // is filled for 72 DPI before the form shows.
            comboBox_Resolution.SelectedIndex = 0;
        }

        /// <summary>
        /// Shows the size of the image at the chosen resolution. Measuring changes the export
        /// options, so the resolution is applied again on OK.
        /// </summary>
        private void comboBox_Resolution_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_mgr.SetResolutionAsPrinterOption(s_resolutions[comboBox_Resolution.SelectedIndex]);
            ImageSizeInfo info;
            if (m_mgr.GetImageSizeInfo(m_doc, out info))
            {
                label_ImageSize.Text = string.Format(Resources.WidthFormat, info.Width) + "  " + string.Format(Resources.HeightFormat, info.Height)
                    + "  " + string.Format(Resources.ImageSize, info.UnCompressedImageSize);
            }
            else
            {
                label_ImageSize.Text = "";
            }
        }

        private void button_OK_Click(object sender, EventArgs e)
        {
            m_mgr.SetResolutionAsPrinterOption(s_resolutions[comboBox_Resolution.SelectedIndex]);
            if (!m_mgr.IsValidImageViewName(m_doc, textBox_Name.Text))
            {
                MessageBox.Show(this, Resources.NameNotUnique, Resources.Title);
                // Overrides the OK button's DialogResult so the form stays open and the name can
                // be edited.
                DialogResult = DialogResult.None;
            }
        }

        private void InitializeComponent()
        {
            textBox_Name = new TextBox();
            comboBox_Resolution = new ComboBox();
            label_ImageSize = new Label();
            Button button_OK = new Button();
            Button button_Cancel = new Button();

            textBox_Name.Location = new Point(12, 12);
            textBox_Name.Size = new Size(300, 20);
            comboBox_Resolution.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox_Resolution.Location = new Point(12, 42);
            comboBox_Resolution.Size = new Size(300, 21);
            comboBox_Resolution.Items.AddRange(new object[] { Resources.EnumResolutionDPI_72, Resources.EnumResolutionDPI_150, Resources.EnumResolutionDPI_300, Resources.EnumResolutionDPI_600 });
            comboBox_Resolution.SelectedIndexChanged += new EventHandler(comboBox_Resolution_SelectedIndexChanged);
            label_ImageSize.Location = new Point(12, 74);
            label_ImageSize.Size = new Size(300, 20);

            button_OK.Text = Resources.QueryYes;
            button_OK.DialogResult = DialogResult.OK;
            button_OK.Location = new Point(156, 104);
            button_OK.Size = new Size(75, 25);
            button_OK.Click += new EventHandler(button_OK_Click);
            button_Cancel.Text = Resources.Cancel;
            button_Cancel.DialogResult = DialogResult.Cancel;
            button_Cancel.Location = new Point(237, 104);
            button_Cancel.Size = new Size(75, 25);

            Text = Resources.Title;
            ClientSize = new Size(324, 141);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            AcceptButton = button_OK;
            CancelButton = button_Cancel;
            Controls.Add(textBox_Name);
            Controls.Add(comboBox_Resolution);
            Controls.Add(label_ImageSize);
            Controls.Add(button_OK);
            Controls.Add(button_Cancel);
        }
    }
}
