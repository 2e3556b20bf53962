using System;
using System.IO;
using System.Windows.Forms;

namespace SolvaRex
{
    /// <summary>
    /// The Auto Upload Assistant's window: the videos it keeps, with Upload, Upload with details
    /// and Remove for the selected ones, and its options, saved as they change.
    /// </summary>
    public class AUAForm : Form
    {
        /// <summary>
        /// Each callback receives the full path kept in the item's Tag, not the file name shown in
        /// the list.
        /// </summary>
        public delegate void notifyAUAManager(string FullPath);
        public notifyAUAManager notifyUploadCallback;
        public notifyAUAManager notifyUploadWithDetailsCallback;
        public notifyAUAManager notifyRemoveCallback;

        #region Designer Variables
        private System.ComponentModel.IContainer components = null;
        private ListView listViewMovies;
        private ColumnHeader columnName;
        private ColumnHeader columnLength;
        private Button buttonUpload;
        private Button buttonUploadWithDetails;
        private Button buttonRemove;
        private GroupBox groupBoxOptions;
        private CheckBox checkBoxShowNotification;
        private CheckBox checkBoxAutoSend;
        #endregion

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
            this.listViewMovies = new System.Windows.Forms.ListView();
            this.columnName = new System.Windows.Forms.ColumnHeader();
            this.columnLength = new System.Windows.Forms.ColumnHeader();
            this.buttonUpload = new System.Windows.Forms.Button();
            this.buttonUploadWithDetails = new System.Windows.Forms.Button();
            this.buttonRemove = new System.Windows.Forms.Button();
            this.groupBoxOptions = new System.Windows.Forms.GroupBox();
            this.checkBoxShowNotification = new System.Windows.Forms.CheckBox();
            this.checkBoxAutoSend = new System.Windows.Forms.CheckBox();
            this.groupBoxOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // listViewMovies
            // 
            this.listViewMovies.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnName,
            this.columnLength});
            this.listViewMovies.FullRowSelect = true;
            this.listViewMovies.Location = new System.Drawing.Point(8, 8);
            this.listViewMovies.Name = "listViewMovies";
            this.listViewMovies.Size = new System.Drawing.Size(424, 200);
            this.listViewMovies.TabIndex = 0;
            this.listViewMovies.View = System.Windows.Forms.View.Details;
            this.columnName.Text = "Video";
            this.columnName.Width = 320;
            this.columnLength.Text = "Length";
            this.columnLength.Width = 80;
            // 
            // buttonUpload
            // 
            this.buttonUpload.Location = new System.Drawing.Point(8, 214);
            this.buttonUpload.Name = "buttonUpload";
            this.buttonUpload.Size = new System.Drawing.Size(100, 26);
            this.buttonUpload.TabIndex = 1;
            this.buttonUpload.Text = "Upload";
            this.buttonUpload.Click += new System.EventHandler(this.buttonUpload_Click);
            // 
            // buttonUploadWithDetails
            // 
            this.buttonUploadWithDetails.Location = new System.Drawing.Point(114, 214);
            this.buttonUploadWithDetails.Name = "buttonUploadWithDetails";
            this.buttonUploadWithDetails.Size = new System.Drawing.Size(140, 26);
            this.buttonUploadWithDetails.TabIndex = 2;
            this.buttonUploadWithDetails.Text = "Upload with details";
            this.buttonUploadWithDetails.Click += new System.EventHandler(this.buttonUploadWithDetails_Click);
            // 
            // buttonRemove
            // 
            this.buttonRemove.Location = new System.Drawing.Point(260, 214);
            this.buttonRemove.Name = "buttonRemove";
            this.buttonRemove.Size = new System.Drawing.Size(100, 26);
            this.buttonRemove.TabIndex = 3;
            this.buttonRemove.Text = "Remove";
            this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
            // 
            // groupBoxOptions
            // 
            this.groupBoxOptions.Controls.Add(this.checkBoxShowNotification);
            this.groupBoxOptions.Controls.Add(this.checkBoxAutoSend);
            this.groupBoxOptions.Location = new System.Drawing.Point(8, 248);
            this.groupBoxOptions.Name = "groupBoxOptions";
            this.groupBoxOptions.Size = new System.Drawing.Size(424, 70);
            this.groupBoxOptions.TabIndex = 4;
            this.groupBoxOptions.TabStop = false;
            this.groupBoxOptions.Text = "Options";
            // 
            // checkBoxShowNotification
            // 
            this.checkBoxShowNotification.AutoSize = true;
            this.checkBoxShowNotification.Location = new System.Drawing.Point(10, 20);
            this.checkBoxShowNotification.Name = "checkBoxShowNotification";
            this.checkBoxShowNotification.TabIndex = 0;
            this.checkBoxShowNotification.Text = "Show a notice when a video is taken";
            // 
            // checkBoxAutoSend
            // 
            this.checkBoxAutoSend.AutoSize = true;
            this.checkBoxAutoSend.Location = new System.Drawing.Point(10, 43);
            this.checkBoxAutoSend.Name = "checkBoxAutoSend";
            this.checkBoxAutoSend.TabIndex = 1;
            this.checkBoxAutoSend.Text = "Send each video to SolvaRex at once";
            // 
            // AUAForm
            // 
            this.ClientSize = new System.Drawing.Size(440, 326);
            this.Controls.Add(this.listViewMovies);
            this.Controls.Add(this.buttonUpload);
            this.Controls.Add(this.buttonUploadWithDetails);
            this.Controls.Add(this.buttonRemove);
            this.Controls.Add(this.groupBoxOptions);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AUAForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Auto Upload Assistant";
            this.groupBoxOptions.ResumeLayout(false);
            this.groupBoxOptions.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The default form shows the video list and its buttons as well as the options.
        /// </summary>
        public AUAForm() : this(false)
        {
        }

        /// <summary>
        /// With optionsOnly the window shows only the options.
        /// </summary>
        public AUAForm(bool optionsOnly)
        {
            InitializeComponent();
            checkBoxShowNotification.Checked = ConfigManager.WMPShowNotification;
            checkBoxAutoSend.Checked = ConfigManager.WMPAutoSend;
            // The handlers are attached after the saved values are loaded, so setting Checked
            // above does not trigger a save.
            checkBoxShowNotification.CheckedChanged += new System.EventHandler(this.checkBoxOption_CheckedChanged);
            checkBoxAutoSend.CheckedChanged += new System.EventHandler(this.checkBoxOption_CheckedChanged);
            if (optionsOnly)
            {
                listViewMovies.Visible = buttonUpload.Visible = buttonUploadWithDetails.Visible = buttonRemove.Visible = false;
                groupBoxOptions.Location = listViewMovies.Location;
                // The options group now sits at y = 8 and is 70 high, so the client height becomes
                // 78 + 8 = 86.
                ClientSize = new System.Drawing.Size(ClientSize.Width, groupBoxOptions.Bottom + 8);
                Text = "Auto Upload Assistant options";
            }
        }

        public void AddMovie(string FullPath, int lengthInSeconds)
        {
            // The length is shown as a TimeSpan, so 125 seconds reads "00:02:05".
            ListViewItem item = new ListViewItem(new string[] { Path.GetFileName(FullPath), TimeSpan.FromSeconds(lengthInSeconds).ToString() });
            item.Tag = FullPath;
            listViewMovies.Items.Add(item);
        }

        /// <summary>
        /// Hands each selected video to the callback and takes it off the list; the window closes
        /// once the list is empty.
        /// </summary>
        private void HandSelected(notifyAUAManager callback)
        {
            // The selection is copied first because removing items changes SelectedItems while it
            // is being walked.
            ListViewItem[] selected = new ListViewItem[listViewMovies.SelectedItems.Count];
            listViewMovies.SelectedItems.CopyTo(selected, 0);
            foreach (ListViewItem item in selected)
            {
                listViewMovies.Items.Remove(item);
                // Tag always holds the full path set in AddMovie.
                callback(item.Tag as string);
            }
            // This also closes the window when nothing was selected but the list was already
            // empty.
            if (listViewMovies.Items.Count == 0)
                Close();
        }

        private void buttonUpload_Click(object sender, EventArgs e)
        {
            HandSelected(notifyUploadCallback);
        }

        private void buttonUploadWithDetails_Click(object sender, EventArgs e)
        {
            HandSelected(notifyUploadWithDetailsCallback);
        }

        private void buttonRemove_Click(object sender, EventArgs e)
        {
            HandSelected(notifyRemoveCallback);
        }

        private void checkBoxOption_CheckedChanged(object sender, EventArgs e)
        {
            // Both options are written and saved, whichever box changed.
            ConfigManager.WMPShowNotification = checkBoxShowNotification.Checked;
            ConfigManager.WMPAutoSend = checkBoxAutoSend.Checked;
            ConfigManager.SaveToFile();
        }
    }
}
