using System;
using System.Windows.Forms;

namespace SolvaRex
{
    /// <summary>
    /// A queued video in the uploader list: the collapsed form of MoviePanelExtanded, with its
    /// progress and the links that the QuickForm handles through delegates. It uploads with the
    /// account signed in when it was made.
    /// </summary>
    public class MoviePanel : MoviePanelExtanded
    {
        private Panel panelCollapsed;
        private ProgressBar progressBar;
        private LinkLabel linkUpload;
        private LinkLabel linkStop;
        private LinkLabel linkDetails;
        private LinkLabel linkRemoveMovie;

        public bool split;

        public delegate void notifyQuickForm(MoviePanel moviePanel);
        public notifyQuickForm notifyUploadCallback;
        public notifyQuickForm notifyStopCallback;
        public notifyQuickForm notifyRemoveCallback;

        private void InitializeComponent()
        {
            this.panelCollapsed = new System.Windows.Forms.Panel();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.linkUpload = new System.Windows.Forms.LinkLabel();
            this.linkStop = new System.Windows.Forms.LinkLabel();
            this.linkDetails = new System.Windows.Forms.LinkLabel();
            this.linkRemoveMovie = new System.Windows.Forms.LinkLabel();
            this.panelCollapsed.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelCollapsed
            // 
            this.panelCollapsed.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(234)))), ((int)(((byte)(234)))));
            this.panelCollapsed.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelCollapsed.Controls.Add(this.labelFileName);
            this.panelCollapsed.Controls.Add(this.checkBoxUseFFMpeg);
            this.panelCollapsed.Controls.Add(this.labelMsgToUser);
            this.panelCollapsed.Controls.Add(this.progressBar);
            this.panelCollapsed.Controls.Add(this.linkUpload);
            this.panelCollapsed.Controls.Add(this.linkStop);
            this.panelCollapsed.Controls.Add(this.linkDetails);
            this.panelCollapsed.Controls.Add(this.linkRemoveMovie);
            this.panelCollapsed.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelCollapsed.Name = "panelCollapsed";
            this.panelCollapsed.TabIndex = 0;
            // 
            // labelFileName, checkBoxUseFFMpeg and labelMsgToUser come from MoviePanelExtanded
            // 
            this.labelFileName.Location = new System.Drawing.Point(8, 6);
            this.labelFileName.Size = new System.Drawing.Size(380, 18);
            this.checkBoxUseFFMpeg.Location = new System.Drawing.Point(8, 46);
            this.labelMsgToUser.Location = new System.Drawing.Point(400, 30);
            this.labelMsgToUser.Size = new System.Drawing.Size(240, 36);
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(400, 6);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(240, 18);
            this.progressBar.TabIndex = 1;
            this.progressBar.Visible = false;
            // 
            // linkUpload
            // 
            this.linkUpload.AutoSize = true;
            this.linkUpload.Location = new System.Drawing.Point(8, 28);
            this.linkUpload.Name = "linkUpload";
            this.linkUpload.TabIndex = 2;
            this.linkUpload.Text = "Upload";
            this.linkUpload.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkUpload_LinkClicked);
            // 
            // linkStop
            // 
            this.linkStop.AutoSize = true;
            this.linkStop.Location = new System.Drawing.Point(8, 28);
            this.linkStop.Name = "linkStop";
            this.linkStop.TabIndex = 3;
            this.linkStop.Text = "Stop";
            this.linkStop.Visible = false;
            this.linkStop.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkStop_LinkClicked);
            // 
            // linkDetails
            // 
            this.linkDetails.AutoSize = true;
            this.linkDetails.Location = new System.Drawing.Point(70, 28);
            this.linkDetails.Name = "linkDetails";
            this.linkDetails.TabIndex = 4;
            this.linkDetails.Text = "Details";
            this.linkDetails.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkDetails_LinkClicked);
            // 
            // linkRemoveMovie
            // 
            this.linkRemoveMovie.AutoSize = true;
            this.linkRemoveMovie.Location = new System.Drawing.Point(130, 28);
            this.linkRemoveMovie.Name = "linkRemoveMovie";
            this.linkRemoveMovie.TabIndex = 5;
            this.linkRemoveMovie.Text = "Remove";
            this.linkRemoveMovie.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkRemoveMovie_LinkClicked);
            // 
            // MoviePanel
            // 
            this.Controls.Add(this.panelCollapsed);
            this.panelCollapsed.BringToFront();
            this.Name = "MoviePanel";
            this.Size = new System.Drawing.Size(650, COLLAPSE_HEIGHT);
            this.panelCollapsed.ResumeLayout(false);
            this.panelCollapsed.PerformLayout();
            this.ResumeLayout(false);
        }

        public MoviePanel(string fullPath, bool split) : base(fullPath)
        {
            // This moves the inherited labelFileName, checkBoxUseFFMpeg and labelMsgToUser into
            // the collapsed panel, so those controls must already exist.
            InitializeComponent();
            this.split = split;
            // The credentials are copied now, so a later change of the main account does not
            // affect this queued video.
            MyUsername = ConfigManager.MainUsername;
            MyPassword = ConfigManager.MainPassword;
        }

        /// <summary>
        /// The compress check box. Setting it clicks the box, which also updates the file name's
        /// "(Compress file) " prefix.
        /// </summary>
        public bool EncodeMovie
        {
            get { return checkBoxUseFFMpeg.Checked; }
            set
            {
                // InvokeOnClick toggles the box and runs its Click handler; the guard keeps an
                // equal value from flipping it.
                if (value != checkBoxUseFFMpeg.Checked)
                    InvokeOnClick(checkBoxUseFFMpeg, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Shows a status that the upload manager reports; text is a percentage while converting or
        /// uploading, else a message.
        /// </summary>
        public void ShowStatus(Status status, string text)
        {
            int percent;
            bool isPercent = int.TryParse(text, out percent);
            progressBar.Visible = isPercent && (status == Status.Converting || status == Status.Uploading);
            // A value outside 0..100 would throw; non-numeric text leaves percent at 0.
            progressBar.Value = Math.Max(0, Math.Min(100, percent));
            // Only Failed and Stopped take the video out of the queue and offer Upload again; Stop
            // is also hidden for UploadDone and Processing.
            bool queued = status != Status.Failed && status != Status.Stopped;
            linkUpload.Visible = !queued;
            linkStop.Visible = queued && status != Status.UploadDone && status != Status.Processing;

            switch (status)
            {
                case Status.Converting:
                    labelMsgToUser.Text = "Compressing... " + text + "%";
                    break;
                case Status.ConversionDone:
                    // A leftover percentage or empty text shows the generic wait message; any
                    // other text is shown as is.
                    labelMsgToUser.Text = isPercent || text == "" ? "Waiting to upload" : text;
                    break;
                case Status.Uploading:
                    labelMsgToUser.Text = "Uploading... " + text + "%";
                    break;
                case Status.UploadDone:
                case Status.Processing:
                    labelMsgToUser.Text = "Processing on YouTube...";
                    break;
                case Status.Failed:
                    labelMsgToUser.Text = "Failed: " + text;
                    break;
                default:
                    labelMsgToUser.Text = status.ToString();
                    break;
            }
        }

        /// <summary>
        /// Opens the details dialog and keeps what it accepts for the upload.
        /// </summary>
        public void ShowDetails()
        {
            MovieDetailedForm form = new MovieDetailedForm(this);
            if (form.ShowDialog() == DialogResult.OK)
            {
                MoviePanelExtanded details = form.movieExtandedPanel;
                Title = details.Title;
                Tags = details.Tags;
                Category = details.Category;
                Description = details.Description;
                Share = details.Share;
                Unlisted = details.Unlisted;
                // The box is set directly, not clicked, so its Click handler does not run; the
                // file name text, prefix included, is copied next instead.
                checkBoxUseFFMpeg.Checked = details.checkBoxUseFFMpeg.Checked;
                labelFileName.Text = details.labelFileName.Text;
            }
            // The form is disposed on both OK and Cancel, after its values have been read.
            form.Dispose();
        }

        private void linkUpload_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ShowStatus(Status.ConversionDone, "Waiting...");
            // The callbacks are called without a null check, so the QuickForm must assign them
            // before the links can be clicked.
            notifyUploadCallback(this);
        }

        private void linkStop_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            notifyStopCallback(this);
            ShowStatus(Status.Stopped, "");
        }

        private void linkDetails_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ShowDetails();
        }

        private void linkRemoveMovie_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            notifyRemoveCallback(this);
        }
    }
}
