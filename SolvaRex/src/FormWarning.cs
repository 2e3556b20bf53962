using System;
using System.Windows.Forms;

namespace SolvaRex
{
    /// <summary>
    /// A question or a notice: OK, Cancel (hidden when okOnly) and "Don't ask me again", read back
    /// as dontAskAgain.
    /// </summary>
    public class FormWarning : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label labelText;
        private Button buttonOK;
        private Button buttonCancel;
        private CheckBox checkBoxDontAsk;

        public bool dontAskAgain = false;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labelText = new System.Windows.Forms.Label();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.checkBoxDontAsk = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // labelText
            // 
            this.labelText.Font = new System.Drawing.Font("Arial", 10F);
            this.labelText.Location = new System.Drawing.Point(12, 12);
            this.labelText.Name = "labelText";
            this.labelText.Size = new System.Drawing.Size(316, 60);
            this.labelText.TabIndex = 0;
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(172, 104);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 26);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(253, 104);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 26);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // checkBoxDontAsk
            // 
            this.checkBoxDontAsk.AutoSize = true;
            this.checkBoxDontAsk.Location = new System.Drawing.Point(15, 78);
            this.checkBoxDontAsk.Name = "checkBoxDontAsk";
            this.checkBoxDontAsk.Size = new System.Drawing.Size(130, 17);
            this.checkBoxDontAsk.TabIndex = 3;
            this.checkBoxDontAsk.Text = "Don't ask me again";
            this.checkBoxDontAsk.UseVisualStyleBackColor = true;
            this.checkBoxDontAsk.CheckedChanged += new System.EventHandler(this.checkBoxDontAsk_CheckedChanged);
            // 
            // FormWarning
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(340, 142);
            this.Controls.Add(this.labelText);
            this.Controls.Add(this.checkBoxDontAsk);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormWarning";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SolvaRex";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public FormWarning(string text, bool okOnly)
        {
            InitializeComponent();
            labelText.Text = text;
            // With okOnly the check box is hidden along with Cancel, so dontAskAgain stays false
            // for a notice.
            buttonCancel.Visible = checkBoxDontAsk.Visible = !okOnly;
        }

        private void checkBoxDontAsk_CheckedChanged(object sender, EventArgs e)
        {
            // Tracked on every change, so the field holds the final state after the dialog has
            // closed.
            dontAskAgain = checkBoxDontAsk.Checked;
        }
    }
}
