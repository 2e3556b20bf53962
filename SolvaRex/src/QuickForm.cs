using System;
using System.Collections;
using System.Windows.Forms;

namespace SolvaRex
{
    /// <summary>
    /// The main window. Its Uploader view lists the queued videos (MoviePanels), the uploaded ones
    /// (YouTubeMoviePanels) and makes playlists; its Contacts view keeps the main user's contacts.
    /// Closing it only hides it.
    /// </summary>
    public class QuickForm : Form
    {
        public enum WindowType { Uploader, Contacts };

        public delegate void notifyUploadMgr(MoviePanel moviePanel);
        public delegate void notifyUploadMgrAddFile(string FullPath);
        /// <summary>
        /// These callbacks are called without a null check, so they must be set before a file is
        /// picked or a panel used.
        /// </summary>
        public notifyUploadMgr notifyFileToUploadCallback;
        public notifyUploadMgr notifyFileToStopCallback;
        public notifyUploadMgr notifyFileToRemoveCallback;
        public notifyUploadMgrAddFile notifyFilesToAddCallback;

        /// <summary>
        /// No schedule is set anywhere in the product.
        /// </summary>
        public bool ScheduleSet = false;

        // The checked single videos in their playlist order.
        private ArrayList playlistOrder = new ArrayList();

        #region Designer Variables
        private System.ComponentModel.IContainer components = null;
        private TabControl tabControl;
        private TabPage tabPageUploader;
        private TabPage tabPageContacts;
        private Button buttonAddVideos;
        private Label labelQuota;
        private Label labelQueued;
        private DoubleBufferPanel panelUploading;
        private Label labelUploaded;
        private DoubleBufferPanel panelUploaded;
        private Label labelPlaylistTitle;
        private TextBox textBoxPlaylistTitle;
        private Label labelPlaylistDescription;
        private TextBox textBoxPlaylistDescription;
        private Button buttonCreatePlaylist;
        private OpenFileDialog openFileDialog;
        private ListView listViewContacts;
        private ColumnHeader columnName;
        private ColumnHeader columnType;
        private Label labelContactHelp;
        private TextBox textBoxContactName;
        private ComboBox comboBoxContactType;
        private Label labelContactPassword;
        private TextBox textBoxContactPassword;
        private Button buttonAddContact;
        private Button buttonRemoveContacts;
        private Label labelContactStatus;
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
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageUploader = new System.Windows.Forms.TabPage();
            this.tabPageContacts = new System.Windows.Forms.TabPage();
            this.buttonAddVideos = new System.Windows.Forms.Button();
            this.labelQuota = new System.Windows.Forms.Label();
            this.labelQueued = new System.Windows.Forms.Label();
            this.panelUploading = new SolvaRex.DoubleBufferPanel();
            this.labelUploaded = new System.Windows.Forms.Label();
            this.panelUploaded = new SolvaRex.DoubleBufferPanel();
            this.labelPlaylistTitle = new System.Windows.Forms.Label();
            this.textBoxPlaylistTitle = new System.Windows.Forms.TextBox();
            this.labelPlaylistDescription = new System.Windows.Forms.Label();
            this.textBoxPlaylistDescription = new System.Windows.Forms.TextBox();
            this.buttonCreatePlaylist = new System.Windows.Forms.Button();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.listViewContacts = new System.Windows.Forms.ListView();
            this.columnName = new System.Windows.Forms.ColumnHeader();
            this.columnType = new System.Windows.Forms.ColumnHeader();
            this.labelContactHelp = new System.Windows.Forms.Label();
            this.textBoxContactName = new System.Windows.Forms.TextBox();
            this.comboBoxContactType = new System.Windows.Forms.ComboBox();
            this.labelContactPassword = new System.Windows.Forms.Label();
            this.textBoxContactPassword = new System.Windows.Forms.TextBox();
            this.buttonAddContact = new System.Windows.Forms.Button();
            this.buttonRemoveContacts = new System.Windows.Forms.Button();
            this.labelContactStatus = new System.Windows.Forms.Label();
            this.tabControl.SuspendLayout();
            this.tabPageUploader.SuspendLayout();
            this.tabPageContacts.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPageUploader);
            this.tabControl.Controls.Add(this.tabPageContacts);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Name = "tabControl";
            this.tabControl.TabIndex = 0;
            this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
            // 
            // tabPageUploader
            // 
            this.tabPageUploader.Controls.Add(this.buttonAddVideos);
            this.tabPageUploader.Controls.Add(this.labelQuota);
            this.tabPageUploader.Controls.Add(this.labelQueued);
            this.tabPageUploader.Controls.Add(this.panelUploading);
            this.tabPageUploader.Controls.Add(this.labelUploaded);
            this.tabPageUploader.Controls.Add(this.panelUploaded);
            this.tabPageUploader.Controls.Add(this.labelPlaylistTitle);
            this.tabPageUploader.Controls.Add(this.textBoxPlaylistTitle);
            this.tabPageUploader.Controls.Add(this.labelPlaylistDescription);
            this.tabPageUploader.Controls.Add(this.textBoxPlaylistDescription);
            this.tabPageUploader.Controls.Add(this.buttonCreatePlaylist);
            this.tabPageUploader.Name = "tabPageUploader";
            this.tabPageUploader.Text = "Uploader";
            // 
            // buttonAddVideos
            // 
            this.buttonAddVideos.Location = new System.Drawing.Point(8, 8);
            this.buttonAddVideos.Name = "buttonAddVideos";
            this.buttonAddVideos.Size = new System.Drawing.Size(100, 26);
            this.buttonAddVideos.TabIndex = 0;
            this.buttonAddVideos.Text = "Add videos";
            this.buttonAddVideos.Click += new System.EventHandler(this.buttonAddVideos_Click);
            // 
            // labelQuota
            // 
            this.labelQuota.ForeColor = System.Drawing.Color.Red;
            this.labelQuota.Location = new System.Drawing.Point(120, 14);
            this.labelQuota.Name = "labelQuota";
            this.labelQuota.Size = new System.Drawing.Size(560, 16);
            // 
            // labelQueued
            // 
            this.labelQueued.AutoSize = true;
            this.labelQueued.Location = new System.Drawing.Point(8, 42);
            this.labelQueued.Name = "labelQueued";
            this.labelQueued.Text = "Videos to upload:";
            // 
            // panelUploading
            // 
            this.panelUploading.AutoScroll = true;
            this.panelUploading.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelUploading.Location = new System.Drawing.Point(8, 60);
            this.panelUploading.Name = "panelUploading";
            this.panelUploading.Size = new System.Drawing.Size(672, 230);
            this.panelUploading.ControlAdded += new System.Windows.Forms.ControlEventHandler(this.panelUploading_ControlAdded);
            // 
            // labelUploaded
            // 
            this.labelUploaded.AutoSize = true;
            this.labelUploaded.Location = new System.Drawing.Point(8, 296);
            this.labelUploaded.Name = "labelUploaded";
            this.labelUploaded.Text = "Uploaded videos (tick videos for a new playlist):";
            // 
            // panelUploaded
            // 
            this.panelUploaded.AutoScroll = true;
            this.panelUploaded.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelUploaded.Location = new System.Drawing.Point(8, 314);
            this.panelUploaded.Name = "panelUploaded";
            this.panelUploaded.Size = new System.Drawing.Size(672, 250);
            // 
            // labelPlaylistTitle
            // 
            this.labelPlaylistTitle.AutoSize = true;
            this.labelPlaylistTitle.Location = new System.Drawing.Point(8, 577);
            this.labelPlaylistTitle.Name = "labelPlaylistTitle";
            this.labelPlaylistTitle.Text = "Playlist title:";
            // 
            // textBoxPlaylistTitle
            // 
            this.textBoxPlaylistTitle.Location = new System.Drawing.Point(90, 574);
            this.textBoxPlaylistTitle.Name = "textBoxPlaylistTitle";
            this.textBoxPlaylistTitle.Size = new System.Drawing.Size(180, 20);
            this.textBoxPlaylistTitle.TabIndex = 1;
            // 
            // labelPlaylistDescription
            // 
            this.labelPlaylistDescription.AutoSize = true;
            this.labelPlaylistDescription.Location = new System.Drawing.Point(280, 577);
            this.labelPlaylistDescription.Name = "labelPlaylistDescription";
            this.labelPlaylistDescription.Text = "Description:";
            // 
            // textBoxPlaylistDescription
            // 
            this.textBoxPlaylistDescription.Location = new System.Drawing.Point(355, 574);
            this.textBoxPlaylistDescription.Name = "textBoxPlaylistDescription";
            this.textBoxPlaylistDescription.Size = new System.Drawing.Size(200, 20);
            this.textBoxPlaylistDescription.TabIndex = 2;
            // 
            // buttonCreatePlaylist
            // 
            this.buttonCreatePlaylist.Location = new System.Drawing.Point(565, 571);
            this.buttonCreatePlaylist.Name = "buttonCreatePlaylist";
            this.buttonCreatePlaylist.Size = new System.Drawing.Size(115, 26);
            this.buttonCreatePlaylist.TabIndex = 3;
            this.buttonCreatePlaylist.Text = "Create playlist";
            this.buttonCreatePlaylist.Click += new System.EventHandler(this.buttonCreatePlaylist_Click);
            // 
            // openFileDialog
            // 
            this.openFileDialog.Multiselect = true;
            this.openFileDialog.Title = "Add videos";
            // 
            // tabPageContacts
            // 
            this.tabPageContacts.Controls.Add(this.labelContactHelp);
            this.tabPageContacts.Controls.Add(this.listViewContacts);
            this.tabPageContacts.Controls.Add(this.textBoxContactName);
            this.tabPageContacts.Controls.Add(this.comboBoxContactType);
            this.tabPageContacts.Controls.Add(this.labelContactPassword);
            this.tabPageContacts.Controls.Add(this.textBoxContactPassword);
            this.tabPageContacts.Controls.Add(this.buttonAddContact);
            this.tabPageContacts.Controls.Add(this.buttonRemoveContacts);
            this.tabPageContacts.Controls.Add(this.labelContactStatus);
            this.tabPageContacts.Name = "tabPageContacts";
            this.tabPageContacts.Text = "Contacts";
            // 
            // labelContactHelp
            // 
            this.labelContactHelp.AutoSize = true;
            this.labelContactHelp.Location = new System.Drawing.Point(8, 8);
            this.labelContactHelp.Name = "labelContactHelp";
            this.labelContactHelp.Text = "Ticked contacts get each new video automatically.";
            // 
            // listViewContacts
            // 
            this.listViewContacts.CheckBoxes = true;
            this.listViewContacts.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnName,
            this.columnType});
            this.listViewContacts.FullRowSelect = true;
            this.listViewContacts.Location = new System.Drawing.Point(8, 28);
            this.listViewContacts.Name = "listViewContacts";
            this.listViewContacts.Size = new System.Drawing.Size(672, 440);
            this.listViewContacts.TabIndex = 0;
            this.listViewContacts.View = System.Windows.Forms.View.Details;
            this.listViewContacts.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.listViewContacts_ItemChecked);
            this.columnName.Text = "Name";
            this.columnName.Width = 400;
            this.columnType.Text = "Type";
            this.columnType.Width = 200;
            // 
            // textBoxContactName
            // 
            this.textBoxContactName.Location = new System.Drawing.Point(8, 480);
            this.textBoxContactName.Name = "textBoxContactName";
            this.textBoxContactName.Size = new System.Drawing.Size(200, 20);
            this.textBoxContactName.TabIndex = 1;
            // 
            // comboBoxContactType
            // 
            this.comboBoxContactType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxContactType.Items.AddRange(new object[] { "YouTube", "Email", "Twitter" });
            this.comboBoxContactType.Location = new System.Drawing.Point(216, 480);
            this.comboBoxContactType.Name = "comboBoxContactType";
            this.comboBoxContactType.Size = new System.Drawing.Size(100, 21);
            this.comboBoxContactType.TabIndex = 2;
            // 
            // labelContactPassword
            // 
            this.labelContactPassword.AutoSize = true;
            this.labelContactPassword.Location = new System.Drawing.Point(324, 483);
            this.labelContactPassword.Name = "labelContactPassword";
            this.labelContactPassword.Text = "Password (Twitter: token?secret):";
            // 
            // textBoxContactPassword
            // 
            this.textBoxContactPassword.Location = new System.Drawing.Point(500, 480);
            this.textBoxContactPassword.Name = "textBoxContactPassword";
            this.textBoxContactPassword.Size = new System.Drawing.Size(180, 20);
            this.textBoxContactPassword.TabIndex = 3;
            // 
            // buttonAddContact
            // 
            this.buttonAddContact.Location = new System.Drawing.Point(8, 510);
            this.buttonAddContact.Name = "buttonAddContact";
            this.buttonAddContact.Size = new System.Drawing.Size(75, 26);
            this.buttonAddContact.TabIndex = 4;
            this.buttonAddContact.Text = "Add";
            this.buttonAddContact.Click += new System.EventHandler(this.buttonAddContact_Click);
            // 
            // buttonRemoveContacts
            // 
            this.buttonRemoveContacts.Location = new System.Drawing.Point(90, 510);
            this.buttonRemoveContacts.Name = "buttonRemoveContacts";
            this.buttonRemoveContacts.Size = new System.Drawing.Size(75, 26);
            this.buttonRemoveContacts.TabIndex = 5;
            this.buttonRemoveContacts.Text = "Remove";
            this.buttonRemoveContacts.Click += new System.EventHandler(this.buttonRemoveContacts_Click);
            // 
            // labelContactStatus
            // 
            this.labelContactStatus.Location = new System.Drawing.Point(180, 516);
            this.labelContactStatus.Name = "labelContactStatus";
            this.labelContactStatus.Size = new System.Drawing.Size(500, 16);
            // 
            // QuickForm
            // 
            this.ClientSize = new System.Drawing.Size(696, 630);
            this.Controls.Add(this.tabControl);
            this.Name = "QuickForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SolvaRex";
            this.Load += new System.EventHandler(this.QuickForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.QuickForm_FormClosing);
            this.tabControl.ResumeLayout(false);
            this.tabPageUploader.ResumeLayout(false);
            this.tabPageUploader.PerformLayout();
            this.tabPageContacts.ResumeLayout(false);
            this.tabPageContacts.PerformLayout();
            this.ResumeLayout(false);
        }

        public QuickForm()
        {
            InitializeComponent();
            // Index 0 is selected at start so buttonAddContact always casts a valid index; a
            // DropDownList cannot be left blank by typing.
            comboBoxContactType.SelectedIndex = 0;
        }

        #region Safe Calls
        private delegate void safelyGetPercentageFromMgr(string fullPath, string percentage, MoviePanel.Status status);
        private delegate void safelyVideoQuotaNotifier(string username, bool reached);
        private delegate void safelyPlaylistDone(string PlaylistTitle, string PlaylistId, string FirstVid, bool status);
        private delegate void safelyNotifySuccessOrFailure(bool status, string msg);
        private delegate void safelyContactAdded(Contact.Types type, bool status);
        private delegate void safelyRefreshContacts();
        #endregion

        #region Window
        private void QuickForm_Load(object sender, EventArgs e)
        {
            // The callback is set before Init, so it is in place if Init reports restored movies.
            CrashManager.notifyDoneMovieCallback = new CrashManager.notifyQuickForm(AddRecoveredMovie);
            CrashManager.Init(panelUploading);
        }

        private void QuickForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Other reasons, such as Windows shutting down or Application.Exit, still close the
            // form.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }

        public void MyShowWindow(WindowType type)
        {
            Show();
            // Show alone does not restore a minimized window.
            WindowState = FormWindowState.Normal;
            tabControl.SelectedTab = (type == WindowType.Uploader) ? tabPageUploader : tabPageContacts;
            BringToFront();
        }

        private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The contacts list is reloaded each time its tab is opened.
            if (tabControl.SelectedTab == tabPageContacts)
                RefreshContacts();
        }

        /// <summary>
        /// Called from the upload threads when an account reaches its upload limit or is free
        /// again.
        /// </summary>
        public void VideoQuotaNotifier(string username, bool reached)
        {
            if (InvokeRequired)
            {
                // BeginInvoke lets the upload thread go on without waiting for the UI.
                BeginInvoke(new safelyVideoQuotaNotifier(VideoQuotaNotifier), new object[] { username, reached });
                return;
            }
            // One label serves all accounts, so a free report for any account clears the message.
            labelQuota.Text = reached ? "The upload limit of " + username + " was reached: its uploads wait until it is lifted." : "";
        }
        #endregion

        #region Videos to upload
        private void buttonAddVideos_Click(object sender, EventArgs e)
        {
            // AllowedFileTypes serves as both the shown text and the pattern, so it must be in
            // pattern form, such as *.avi;*.wmv, with no '|'.
            openFileDialog.Filter = "Videos (" + ConfigManager.AllowedFileTypes + ")|" + ConfigManager.AllowedFileTypes;
            if (openFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                foreach (string file in openFileDialog.FileNames)
                    notifyFilesToAddCallback(file);
            }
        }

        private MoviePanel FindMoviePanel(string fullPath)
        {
            // Paths are compared as exact strings and the first match wins.
            foreach (Control control in panelUploading.Controls)
            {
                MoviePanel moviePanel = control as MoviePanel;
                if (moviePanel != null && moviePanel.fullPath == fullPath)
                    return moviePanel;
            }
            return null;
        }

        /// <summary>
        /// A panel already listed for the path (CrashManager adds restored ones itself) is kept.
        /// </summary>
        public void addMoviePanel(string fullPath, bool split)
        {
            if (FindMoviePanel(fullPath) == null)
                panelUploading.Controls.Add(new MoviePanel(fullPath, split));
        }

        private void panelUploading_ControlAdded(object sender, ControlEventArgs e)
        {
            // Only MoviePanels may be added to panelUploading; any other control leaves moviePanel
            // null and the next line throws.
            MoviePanel moviePanel = e.Control as MoviePanel;
            moviePanel.Dock = DockStyle.Top;
            panelUploading.Controls.SetChildIndex(moviePanel, 0);
            // Wiring here gives the callbacks to every panel, including those CrashManager adds
            // itself.
            moviePanel.notifyUploadCallback = new MoviePanel.notifyQuickForm(UploadMovie);
            moviePanel.notifyStopCallback = new MoviePanel.notifyQuickForm(StopMovie);
            moviePanel.notifyRemoveCallback = new MoviePanel.notifyQuickForm(RemoveMovie);
        }

        public void ShowDetailedMovieForm(string fullPath)
        {
            MoviePanel moviePanel = FindMoviePanel(fullPath);
            if (moviePanel != null)
                moviePanel.ShowDetails();
        }

        private void UploadMovie(MoviePanel moviePanel)
        {
            CrashManager.AddMovieForUpload(moviePanel);
            notifyFileToUploadCallback(moviePanel);
        }

        private void StopMovie(MoviePanel moviePanel)
        {
            notifyFileToStopCallback(moviePanel);
        }

        private void RemoveMovie(MoviePanel moviePanel)
        {
            notifyFileToRemoveCallback(moviePanel);
            CrashManager.RemoveMovieForUpload(moviePanel);
            panelUploading.Controls.Remove(moviePanel);
            // Controls.Remove does not dispose a control, so it is disposed here.
            moviePanel.Dispose();
        }

        /// <summary>
        /// Called from the upload threads with each status of a video. On Success, percentage is
        /// the video's id and the video moves to the uploaded list.
        /// </summary>
        public void getPercentageFromMgr(string fullPath, string percentage, MoviePanel.Status status)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new safelyGetPercentageFromMgr(getPercentageFromMgr), new object[] { fullPath, percentage, status });
                return;
            }

            MoviePanel moviePanel = FindMoviePanel(fullPath);
            // Reports for a path no longer listed, such as a removed video, are dropped.
            if (moviePanel == null)
                return;

            if (status == MoviePanel.Status.Success)
            {
                YouTubeMoviePanel tubePanel = new YouTubeMoviePanel(moviePanel.Title, percentage);
                tubePanel.AddMoviePanel(moviePanel);
                AddTubePanel(tubePanel);
                CrashManager.AddMovieYouTube(tubePanel);
                CrashManager.RemoveMovieForUpload(moviePanel);
                // The panel is not disposed here, after being passed to tubePanel.AddMoviePanel.
                panelUploading.Controls.Remove(moviePanel);
            }
            else
                moviePanel.ShowStatus(status, percentage);
        }
        #endregion

        #region Uploaded videos and playlists
        private void AddRecoveredMovie(string MovieName, string URL, MoviePanel moviePanel)
        {
            YouTubeMoviePanel tubePanel = new YouTubeMoviePanel(MovieName, URL);
            tubePanel.AddMoviePanel(moviePanel);
            AddTubePanel(tubePanel);
        }

        private void AddTubePanel(YouTubeMoviePanel tubePanel)
        {
            tubePanel.notifyPanelToRemoveCallback = new YouTubeMoviePanel.notifyQuickForm(RemoveTubePanel);
            tubePanel.notifyAddMeToPlaylistCallback = new YouTubeMoviePanel.notifyQuickForm(AddToPlaylists);
            tubePanel.notifyRemoveFromPlaylistCallback = new YouTubeMoviePanel.notifyQuickForm(RemoveFromPlaylist);
            tubePanel.notifyNewPlaylistPositionCallback = new YouTubeMoviePanel.notifyQuickFormPlaylistPosition(NewPlaylistPosition);
            tubePanel.checkBoxSelectMovie.CheckedChanged += new EventHandler(checkBoxSelectMovie_CheckedChanged);
            tubePanel.Dock = DockStyle.Top;
            panelUploaded.Controls.Add(tubePanel);
            panelUploaded.Controls.SetChildIndex(tubePanel, 0);
            // The event is not raised for a box checked before the handler was attached, so it is
            // called directly.
            checkBoxSelectMovie_CheckedChanged(tubePanel.checkBoxSelectMovie, EventArgs.Empty);
        }

        private void RemoveTubePanel(YouTubeMoviePanel tubePanel)
        {
            CrashManager.RemoveYouTubeMovie(tubePanel);
            // Taking it out of the order renumbers the remaining videos; a panel not in the order
            // is ignored.
            RemoveFromPlaylist(tubePanel);
            panelUploaded.Controls.Remove(tubePanel);
            tubePanel.Dispose();
        }

        /// <summary>
        /// A single video whose box is checked (as a new panel's is) joins the end of the playlist
        /// order. It runs after the panel's own handler, which clears its position.
        /// </summary>
        private void checkBoxSelectMovie_CheckedChanged(object sender, EventArgs e)
        {
            // The check box must sit directly on the YouTubeMoviePanel.
            YouTubeMoviePanel tubePanel = (sender as Control).Parent as YouTubeMoviePanel;
            if (tubePanel.checkBoxSelectMovie.Checked && !tubePanel.IsPlaylist)
            {
                playlistOrder.Add(tubePanel);
                RenumberPlaylist();
            }
        }

        private void RemoveFromPlaylist(YouTubeMoviePanel tubePanel)
        {
            playlistOrder.Remove(tubePanel);
            RenumberPlaylist();
        }

        /// <summary>
        /// Moves the video at origPos to newPos; the videos between move up or down one place.
        /// </summary>
        private void NewPlaylistPosition(int origPos, int newPos)
        {
            // Positions are 1-based and newPos must be at least 1. For example, with A, B, C, D,
            // moving 1 to 3 gives B, C, A, D; with newPos 9 the video goes to the end.
            object tubePanel = playlistOrder[origPos - 1];
            playlistOrder.RemoveAt(origPos - 1);
            playlistOrder.Insert(Math.Min(newPos, playlistOrder.Count + 1) - 1, tubePanel);
            RenumberPlaylist();
        }

        private void RenumberPlaylist()
        {
            for (int i = 0; i < playlistOrder.Count; i++)
                (playlistOrder[i] as YouTubeMoviePanel).PlaylistPosition = i + 1;
        }

        private void buttonCreatePlaylist_Click(object sender, EventArgs e)
        {
            // With nothing ticked, an empty array is sent.
            string[] videos = new string[playlistOrder.Count];
            for (int i = 0; i < videos.Length; i++)
                videos[i] = (playlistOrder[i] as YouTubeMoviePanel).vidID;
            // The button comes back only in PlaylistDone, which keeps a second request from
            // starting.
            buttonCreatePlaylist.Enabled = false;
            TubeMgr.CreatePlaylist(textBoxPlaylistTitle.Text, textBoxPlaylistDescription.Text, videos,
                                   new TubeMgr.notifyPlaylistDone(PlaylistDone));
        }

        private void PlaylistDone(string PlaylistTitle, string PlaylistId, string FirstVid, bool status)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new safelyPlaylistDone(PlaylistDone), new object[] { PlaylistTitle, PlaylistId, FirstVid, status });
                return;
            }
            buttonCreatePlaylist.Enabled = true;
            if (status)
                AddTubePanel(new YouTubeMoviePanel(PlaylistTitle, PlaylistId + " " + FirstVid));
            else
                new FormWarning("The playlist could not be created.", true).ShowDialog(this);
        }

        private void AddToPlaylists(YouTubeMoviePanel tubePanel)
        {
            PlaylistsForm playlistsForm = new PlaylistsForm(tubePanel.vidID);
            playlistsForm.StartPosition = FormStartPosition.CenterParent;
            playlistsForm.ShowDialog(this);
            // playlists stays null after Cancel or when nothing was ticked, so no request is sent
            // then.
            if (playlistsForm.playlists != null)
                TubeMgr.addToPlayList(playlistsForm.playlists, playlistsForm.ID, new TubeMgr.notifySuccessOrFailure(AddedToPlaylists));
        }

        private void AddedToPlaylists(bool status, string msg)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new safelyNotifySuccessOrFailure(AddedToPlaylists), new object[] { status, msg });
                return;
            }
            new FormWarning(status ? "The video was added to the playlist." : msg, true).ShowDialog(this);
        }
        #endregion

        #region Contacts
        private void RefreshContacts()
        {
            if (InvokeRequired)
            {
                // RefreshContacts is also the callback of RemoveContacts, which may come from
                // another thread.
                BeginInvoke(new safelyRefreshContacts(RefreshContacts));
                return;
            }
            listViewContacts.Items.Clear();
            foreach (Contact contact in Contact.Contacts)
            {
                ListViewItem item = new ListViewItem(new string[] { contact.Name, contact.Type.ToString() });
                item.Tag = contact;
                item.Checked = contact.AutoSend;
                listViewContacts.Items.Add(item);
            }
        }

        private void listViewContacts_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            Contact contact = e.Item.Tag as Contact;
            // Only a real change is written. Refilling the list with items already set to the
            // stored state writes nothing back.
            if (contact != null && contact.AutoSend != e.Item.Checked)
            {
                contact.AutoSend = e.Item.Checked;
                contact.SetAutoSend();
            }
        }

        private void buttonAddContact_Click(object sender, EventArgs e)
        {
            // The combo's order must follow Contact.Types, as indices 0, 1 and 2 are cast straight
            // to the enum.
            Contact contact = new Contact(textBoxContactName.Text, (Contact.Types)comboBoxContactType.SelectedIndex, false, textBoxContactPassword.Text);
            labelContactStatus.Text = "Adding " + contact.Name + "...";
            contact.AddContact(new Contact.NotifyContactStatus(ContactAdded));
        }

        private void ContactAdded(Contact.Types type, bool status)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new safelyContactAdded(ContactAdded), new object[] { type, status });
                return;
            }
            // In a failure report, Contact.Types.Error means Twitter refused the token and secret;
            // any other type gets the general message.
            if (status)
                labelContactStatus.Text = "The contact was added.";
            else if (type == Contact.Types.Error)
                labelContactStatus.Text = "Twitter refused this token and secret.";
            else
                labelContactStatus.Text = "The contact could not be added.";
            // The list is reloaded after failures too.
            RefreshContacts();
        }

        private void buttonRemoveContacts_Click(object sender, EventArgs e)
        {
            ArrayList contacts = new ArrayList();
            // Selection picks contacts to remove; ticks only set auto-send.
            foreach (ListViewItem item in listViewContacts.SelectedItems)
                contacts.Add(item.Tag);
            Contact.RemoveContacts(contacts, new Contact.NotifyContactStatusNoParams(RefreshContacts));
        }
        #endregion
    }
}
