using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace VersionCheck
{
    public class MainForm : System.Windows.Forms.Form
    {
        #region " Windows Form Designer-generated code "
        
        public System.Windows.Forms.ProgressBar progressBar;
        public System.Windows.Forms.Label labelFileName;
        public System.Windows.Forms.Label labelMsg;
        public System.Windows.Forms.Button buttonStart;
        public System.Windows.Forms.Button buttonClose;

        //Required by the Windows Form Designer
        private System.ComponentModel.IContainer components = null;
        //Clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.labelMsg = new System.Windows.Forms.Label();
            this.labelFileName = new System.Windows.Forms.Label();
            this.buttonStart = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(15, 39);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(294, 27);
            this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.progressBar.TabIndex = 0;
            this.progressBar.Visible = false;
            // 
            // labelMsg
            // 
            this.labelMsg.AutoSize = true;
            this.labelMsg.Location = new System.Drawing.Point(12, 13);
            this.labelMsg.Name = "labelMsg";
            this.labelMsg.Size = new System.Drawing.Size(179, 15);
            this.labelMsg.TabIndex = 1;
            this.labelMsg.Text = "Get SolvaRex\'s latest version!";
            // 
            // labelFileName
            // 
            this.labelFileName.AutoSize = true;
            this.labelFileName.Location = new System.Drawing.Point(93, 13);
            this.labelFileName.Name = "labelFileName";
            this.labelFileName.Size = new System.Drawing.Size(62, 15);
            this.labelFileName.TabIndex = 1;
            this.labelFileName.Text = "File name";
            this.labelFileName.Visible = false;
            // 
            // buttonStart
            // 
            this.buttonStart.Location = new System.Drawing.Point(84, 39);
            this.buttonStart.Name = "buttonStart";
            this.buttonStart.Size = new System.Drawing.Size(75, 27);
            this.buttonStart.TabIndex = 2;
            this.buttonStart.Text = "Start";
            this.buttonStart.UseVisualStyleBackColor = true;
            this.buttonStart.Click += new System.EventHandler(this.buttonStart_Click);
            // 
            // buttonClose
            // 
            this.buttonClose.Location = new System.Drawing.Point(166, 39);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(75, 27);
            this.buttonClose.TabIndex = 3;
            this.buttonClose.Text = "Cancel";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.ClientSize = new System.Drawing.Size(324, 79);
            this.ControlBox = false;
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.buttonStart);
            this.Controls.Add(this.labelFileName);
            this.Controls.Add(this.labelMsg);
            this.Controls.Add(this.progressBar);
            this.Font = new System.Drawing.Font("Arial", 9F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SolvaRex Updating";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
        private SoftwareUpdater myUpdater;

        public MainForm()
        {
            InitializeComponent();
            System.IO.Directory.CreateDirectory("update");
            myUpdater = new SoftwareUpdater(this);
            if (myUpdater.isUpdateNeeded())
            {
                // ShowDialog runs inside the constructor, so construction does not finish until
                // the dialog closes.
                this.ShowDialog();
            }
            else
            {
                // With no update needed, the staging folder created above is removed again.
                if (Directory.Exists("update"))
                {
                    Directory.Delete("update", true);
                }
            }
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            // Cancelling discards the staging folder, then relaunches the main executable from the
            // startup folder.
            if (Directory.Exists("update"))
            {
                Directory.Delete("update", true);
            }
            Process solvarex = new Process();
            solvarex.StartInfo.FileName = Application.StartupPath + Path.DirectorySeparatorChar + "solvarex.exe";
            solvarex.Start();
            // Exit ends the process at once, including the modal dialog still open in the
            // constructor.
            Environment.Exit(0);
        }

        private void buttonStart_Click(object sender, EventArgs e)
        {
            // Every running process named "solvarex" is killed, and each is awaited, before
            // updating starts.
            Process[] pname = Process.GetProcessesByName("solvarex");
            for (int i = 0; i < pname.Length; i++)
            {
                pname[i].Kill();
                pname[i].WaitForExit();
            }
            // Hiding both buttons leaves no way to cancel or restart once downloading begins.
            buttonClose.Visible = false;
            buttonStart.Visible = false;
            progressBar.Visible = true;
            labelFileName.Visible = true;
            labelMsg.Text = "Downloading: ";
            myUpdater.StartUpdating();
        }
    }
}
