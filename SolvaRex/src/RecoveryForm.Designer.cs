using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SolvaRex
{
    partial class RecoveryForm 
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RecoveryForm));
            buttonYes = new Button();
            buttonNo = new Button();
            labelMessage = new Label();
            progressBar = new ProgressBar();
            SuspendLayout();
            // 
            // buttonYes
            // 
            buttonYes.BackColor = Color.White;
            buttonYes.DialogResult = DialogResult.OK;
            buttonYes.Location = new Point(101, 50);
            buttonYes.Name = "buttonYes";
            buttonYes.Size = new Size(67, 23);
            buttonYes.TabIndex = 0;
            buttonYes.Text = "Yes";
            buttonYes.UseVisualStyleBackColor = false;
            buttonYes.VisibleChanged += new EventHandler(buttonYes_VisibleChanged);
            buttonYes.Click += new EventHandler(buttonYes_Click);
            // 
            // buttonNo
            // 
            buttonNo.BackColor = Color.White;
            buttonNo.DialogResult = DialogResult.Cancel;
            buttonNo.Location = new Point(174, 50);
            buttonNo.Name = "buttonNo";
            buttonNo.Size = new Size(67, 23);
            buttonNo.TabIndex = 0;
            buttonNo.Text = "No";
            buttonNo.UseVisualStyleBackColor = false;
            buttonNo.Click += new EventHandler(buttonNo_Click);
            // 
            // labelMessage
            // 
            labelMessage.AutoSize = true;
            labelMessage.Font = new Font("Arial", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(177)));
            labelMessage.Location = new Point(9, 17);
            labelMessage.Name = "labelMessage";
            labelMessage.Size = new Size(324, 16);
            labelMessage.TabIndex = 1;
            labelMessage.Text = "SolvaRex has crashed. Do you want to recover?";
            // 
            // progressBar
            // 
            progressBar.Location = new Point(12, 50);
            progressBar.Name = "progressBar";
            progressBar.Size = new Size(319, 23);
            progressBar.TabIndex = 2;
            progressBar.Visible = false;
            // 
            // RecoveryForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            ClientSize = new Size(343, 85);
            ControlBox = false;
            Controls.Add(labelMessage);
            Controls.Add(buttonNo);
            Controls.Add(buttonYes);
            Controls.Add(progressBar);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "RecoveryForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "SolvaRex Recovery";
            ResumeLayout(false);
            PerformLayout();
        }

        private Button buttonYes;
        private Button buttonNo;
        private Label labelMessage;
        private ProgressBar progressBar;
    }
}
