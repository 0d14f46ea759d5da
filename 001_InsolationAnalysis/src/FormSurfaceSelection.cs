/*
 * A fixed-size dialog whose text comes from resources and whose one checkbox lets the user opt out
 * of seeing it again. Closing it only hides it, so the same instance and its checkbox state stay
 * usable.
 */
namespace InsolationAnalysis
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    public class FormSurfaceSelection : Form
    {
        private IContainer components;
        private Label label_Instructions;
        private Label label_Message1;
        private Label label_Message2;
        private CheckBox checkBox_DoNotShow;
        private Label label3;

        public FormSurfaceSelection()
        {
            this.InitializeComponent();
        }

        public bool GetShowDialog()
        {
            // True while the checkbox is unticked, meaning the dialog should still be shown.
            return !this.checkBox_DoNotShow.Checked;
        }

        private void FormSurfaceSelection_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancelling the close keeps the form from being disposed, so GetShowDialog stays
            // readable.
            e.Cancel = true;
            base.Hide();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormSurfaceSelection));
            this.label_Instructions = new Label();
            this.label_Message1 = new Label();
            this.label_Message2 = new Label();
            this.checkBox_DoNotShow = new CheckBox();
            this.label3 = new Label();
            base.SuspendLayout();
            resources.ApplyResources(this.label_Instructions, "label_Instructions");
            this.label_Instructions.Name = "label_Instructions";
            resources.ApplyResources(this.label_Message1, "label_Message1");
            this.label_Message1.Name = "label_Message1";
            resources.ApplyResources(this.label_Message2, "label_Message2");
            this.label_Message2.Name = "label_Message2";
            resources.ApplyResources(this.checkBox_DoNotShow, "checkBox_DoNotShow");
            this.checkBox_DoNotShow.Name = "checkBox_DoNotShow";
            this.checkBox_DoNotShow.UseVisualStyleBackColor = true;
            this.label3.BorderStyle = BorderStyle.Fixed3D;
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            resources.ApplyResources(this, "$this");
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            base.Controls.Add(this.label3);
            base.Controls.Add(this.checkBox_DoNotShow);
            base.Controls.Add(this.label_Message2);
            base.Controls.Add(this.label_Message1);
            base.Controls.Add(this.label_Instructions);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "FormSurfaceSelection";
            base.ShowIcon = false;
            base.FormClosing += new FormClosingEventHandler(this.FormSurfaceSelection_FormClosing);
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
