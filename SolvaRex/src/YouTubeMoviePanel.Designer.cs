namespace SolvaRex
{
    partial class YouTubeMoviePanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(YouTubeMoviePanel));
            this.buttonThumbnails = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.checkBoxSelectMovie = new System.Windows.Forms.CheckBox();
            this.labelYouTubeLink = new System.Windows.Forms.Label();
            this.contextMenuMovieOptions = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.copyLinkToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addMovieToPlaylistToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteFromYouTubeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.updateVideoDetailsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.shareWithYourContactsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.twitterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.linkRemove = new System.Windows.Forms.LinkLabel();
            this.labelPlaylist = new System.Windows.Forms.Label();
            this.linkLabelUpdateDetails = new System.Windows.Forms.LinkLabel();
            this.labelPlaylistPosition = new System.Windows.Forms.Label();
            this.comboBoxPlaylistPosition = new System.Windows.Forms.ComboBox();
            this.pictureBoxYouTubeShare = new System.Windows.Forms.PictureBox();
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            this.pictureBoxTwitter = new System.Windows.Forms.PictureBox();
            this.pictureBoxAddThis = new System.Windows.Forms.PictureBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.contextMenuMovieOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxYouTubeShare)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxTwitter)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxAddThis)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonThumbnails
            // 
            this.buttonThumbnails.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.buttonThumbnails.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonThumbnails.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.buttonThumbnails.FlatAppearance.BorderSize = 4;
            this.buttonThumbnails.Location = new System.Drawing.Point(44, 11);
            this.buttonThumbnails.Name = "buttonThumbnails";
            this.buttonThumbnails.Size = new System.Drawing.Size(120, 90);
            this.buttonThumbnails.TabIndex = 1;
            this.buttonThumbnails.UseVisualStyleBackColor = true;
            this.buttonThumbnails.MouseLeave += new System.EventHandler(this.buttonThumbnails_MouseLeave);
            this.buttonThumbnails.MouseClick += new System.Windows.Forms.MouseEventHandler(this.buttonThumbnails_MouseClick);
            this.buttonThumbnails.MouseEnter += new System.EventHandler(this.buttonThumbnails_MouseEnter);
            // 
            // timer1
            // 
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // checkBoxSelectMovie
            // 
            this.checkBoxSelectMovie.AutoSize = true;
            this.checkBoxSelectMovie.Checked = true;
            this.checkBoxSelectMovie.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxSelectMovie.Location = new System.Drawing.Point(15, 14);
            this.checkBoxSelectMovie.Name = "checkBoxSelectMovie";
            this.checkBoxSelectMovie.Size = new System.Drawing.Size(15, 14);
            this.checkBoxSelectMovie.TabIndex = 2;
            this.checkBoxSelectMovie.UseVisualStyleBackColor = true;
            this.checkBoxSelectMovie.CheckedChanged += new System.EventHandler(this.checkBoxSelectMovie_CheckedChanged);
            // 
            // labelYouTubeLink
            // 
            this.labelYouTubeLink.AutoSize = true;
            this.labelYouTubeLink.BackColor = System.Drawing.Color.Transparent;
            this.labelYouTubeLink.ContextMenuStrip = this.contextMenuMovieOptions;
            this.labelYouTubeLink.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labelYouTubeLink.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.labelYouTubeLink.ForeColor = System.Drawing.Color.Blue;
            this.labelYouTubeLink.Location = new System.Drawing.Point(187, 46);
            this.labelYouTubeLink.Name = "labelYouTubeLink";
            this.labelYouTubeLink.Size = new System.Drawing.Size(54, 19);
            this.labelYouTubeLink.TabIndex = 3;
            this.labelYouTubeLink.Text = "label1";
            this.labelYouTubeLink.MouseClick += new System.Windows.Forms.MouseEventHandler(this.buttonThumbnails_MouseClick);
            // 
            // contextMenuMovieOptions
            // 
            this.contextMenuMovieOptions.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyLinkToolStripMenuItem,
            this.addMovieToPlaylistToolStripMenuItem,
            this.deleteFromYouTubeToolStripMenuItem,
            this.updateVideoDetailsToolStripMenuItem,
            this.shareWithYourContactsToolStripMenuItem,
            this.twitterToolStripMenuItem});
            this.contextMenuMovieOptions.Name = "contextMenuMovieOptions";
            this.contextMenuMovieOptions.Size = new System.Drawing.Size(205, 136);
            this.contextMenuMovieOptions.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuMovieOptions_Opening);
            // 
            // copyLinkToolStripMenuItem
            // 
            this.copyLinkToolStripMenuItem.Name = "copyLinkToolStripMenuItem";
            this.copyLinkToolStripMenuItem.Size = new System.Drawing.Size(204, 22);
            this.copyLinkToolStripMenuItem.Text = "Copy link";
            this.copyLinkToolStripMenuItem.Click += new System.EventHandler(this.copyLinkToolStripMenuItem_Click);
            // 
            // addMovieToPlaylistToolStripMenuItem
            // 
            this.addMovieToPlaylistToolStripMenuItem.Name = "addMovieToPlaylistToolStripMenuItem";
            this.addMovieToPlaylistToolStripMenuItem.Size = new System.Drawing.Size(204, 22);
            this.addMovieToPlaylistToolStripMenuItem.Text = "Add video to playlist";
            this.addMovieToPlaylistToolStripMenuItem.Click += new System.EventHandler(this.addMovieToPlaylistToolStripMenuItem_Click);
            // 
            // deleteFromYouTubeToolStripMenuItem
            // 
            this.deleteFromYouTubeToolStripMenuItem.Name = "deleteFromYouTubeToolStripMenuItem";
            this.deleteFromYouTubeToolStripMenuItem.Size = new System.Drawing.Size(204, 22);
            this.deleteFromYouTubeToolStripMenuItem.Text = "Delete from YouTube";
            this.deleteFromYouTubeToolStripMenuItem.Click += new System.EventHandler(this.deleteFromYouTubeToolStripMenuItem_Click);
            // 
            // updateVideoDetailsToolStripMenuItem
            // 
            this.updateVideoDetailsToolStripMenuItem.Name = "updateVideoDetailsToolStripMenuItem";
            this.updateVideoDetailsToolStripMenuItem.Size = new System.Drawing.Size(204, 22);
            this.updateVideoDetailsToolStripMenuItem.Text = "Update video details";
            this.updateVideoDetailsToolStripMenuItem.Click += new System.EventHandler(this.updateVideoDetailsToolStripMenuItem_Click);
            // 
            // shareWithYourContactsToolStripMenuItem
            // 
            this.shareWithYourContactsToolStripMenuItem.Name = "shareWithYourContactsToolStripMenuItem";
            this.shareWithYourContactsToolStripMenuItem.Size = new System.Drawing.Size(204, 22);
            this.shareWithYourContactsToolStripMenuItem.Text = "Share with your contacts";
            this.shareWithYourContactsToolStripMenuItem.Click += new System.EventHandler(this.shareWithYourContactsToolStripMenuItem_Click);
            // 
            // twitterToolStripMenuItem
            // 
            this.twitterToolStripMenuItem.Name = "twitterToolStripMenuItem";
            this.twitterToolStripMenuItem.Size = new System.Drawing.Size(204, 22);
            this.twitterToolStripMenuItem.Text = "Twitter";
            this.twitterToolStripMenuItem.Click += new System.EventHandler(this.twitterToolStripMenuItem_Click);
            // 
            // linkRemove
            // 
            this.linkRemove.ActiveLinkColor = System.Drawing.Color.Blue;
            this.linkRemove.BackColor = System.Drawing.Color.Transparent;
            this.linkRemove.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.linkRemove.Location = new System.Drawing.Point(584, 11);
            this.linkRemove.Name = "linkRemove";
            this.linkRemove.Size = new System.Drawing.Size(63, 17);
            this.linkRemove.TabIndex = 20;
            this.linkRemove.TabStop = true;
            this.linkRemove.Text = "Remove";
            this.linkRemove.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.linkRemove.VisitedLinkColor = System.Drawing.Color.Blue;
            this.linkRemove.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkRemove_LinkClicked);
            // 
            // labelPlaylist
            // 
            this.labelPlaylist.AutoSize = true;
            this.labelPlaylist.BackColor = System.Drawing.Color.Transparent;
            this.labelPlaylist.Cursor = System.Windows.Forms.Cursors.Default;
            this.labelPlaylist.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.labelPlaylist.ForeColor = System.Drawing.Color.Black;
            this.labelPlaylist.Location = new System.Drawing.Point(187, 46);
            this.labelPlaylist.Name = "labelPlaylist";
            this.labelPlaylist.Size = new System.Drawing.Size(74, 19);
            this.labelPlaylist.TabIndex = 22;
            this.labelPlaylist.Text = "Playlist: ";
            this.labelPlaylist.Visible = false;
            // 
            // linkLabelUpdateDetails
            // 
            this.linkLabelUpdateDetails.ActiveLinkColor = System.Drawing.Color.Blue;
            this.linkLabelUpdateDetails.AutoSize = true;
            this.linkLabelUpdateDetails.BackColor = System.Drawing.Color.Transparent;
            this.linkLabelUpdateDetails.Font = new System.Drawing.Font("Arial", 9F);
            this.linkLabelUpdateDetails.Location = new System.Drawing.Point(188, 14);
            this.linkLabelUpdateDetails.Name = "linkLabelUpdateDetails";
            this.linkLabelUpdateDetails.Size = new System.Drawing.Size(123, 15);
            this.linkLabelUpdateDetails.TabIndex = 23;
            this.linkLabelUpdateDetails.TabStop = true;
            this.linkLabelUpdateDetails.Text = "Update Video Details";
            this.linkLabelUpdateDetails.Visible = false;
            this.linkLabelUpdateDetails.VisitedLinkColor = System.Drawing.Color.Blue;
            this.linkLabelUpdateDetails.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelUpdateDetails_LinkClicked);
            // 
            // labelPlaylistPosition
            // 
            this.labelPlaylistPosition.AutoSize = true;
            this.labelPlaylistPosition.BackColor = System.Drawing.Color.Transparent;
            this.labelPlaylistPosition.Cursor = System.Windows.Forms.Cursors.Default;
            this.labelPlaylistPosition.Font = new System.Drawing.Font("Arial", 10F);
            this.labelPlaylistPosition.ForeColor = System.Drawing.Color.Black;
            this.labelPlaylistPosition.Location = new System.Drawing.Point(188, 80);
            this.labelPlaylistPosition.Name = "labelPlaylistPosition";
            this.labelPlaylistPosition.Size = new System.Drawing.Size(114, 16);
            this.labelPlaylistPosition.TabIndex = 22;
            this.labelPlaylistPosition.Text = "Playlist Position: ";
            this.labelPlaylistPosition.Visible = false;
            // 
            // comboBoxPlaylistPosition
            // 
            this.comboBoxPlaylistPosition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPlaylistPosition.Font = new System.Drawing.Font("Arial", 10F);
            this.comboBoxPlaylistPosition.FormattingEnabled = true;
            this.comboBoxPlaylistPosition.Location = new System.Drawing.Point(304, 77);
            this.comboBoxPlaylistPosition.Name = "comboBoxPlaylistPosition";
            this.comboBoxPlaylistPosition.Size = new System.Drawing.Size(47, 24);
            this.comboBoxPlaylistPosition.TabIndex = 24;
            this.comboBoxPlaylistPosition.Visible = false;
            this.comboBoxPlaylistPosition.DropDownClosed += new System.EventHandler(this.comboBoxPlaylistPosition_DropDownClosed);
            this.comboBoxPlaylistPosition.DropDown += new System.EventHandler(this.comboBoxPlaylistPosition_DropDown);
            // 
            // pictureBoxYouTubeShare
            // 
            this.pictureBoxYouTubeShare.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxYouTubeShare.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBoxYouTubeShare.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBoxYouTubeShare.Image = global::SolvaRex.Properties.Resources.youtube;
            this.pictureBoxYouTubeShare.InitialImage = ((System.Drawing.Image)(resources.GetObject("pictureBoxYouTubeShare.InitialImage")));
            this.pictureBoxYouTubeShare.Location = new System.Drawing.Point(449, 11);
            this.pictureBoxYouTubeShare.Name = "pictureBoxYouTubeShare";
            this.pictureBoxYouTubeShare.Size = new System.Drawing.Size(20, 20);
            this.pictureBoxYouTubeShare.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxYouTubeShare.TabIndex = 25;
            this.pictureBoxYouTubeShare.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBoxYouTubeShare, "Share with YouTube contacts");
            this.pictureBoxYouTubeShare.Click += new System.EventHandler(this.pictureBoxYouTubeShare_Click);
            // 
            // webBrowser1
            // 
            this.webBrowser1.Location = new System.Drawing.Point(493, 8);
            this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.ScrollBarsEnabled = false;
            this.webBrowser1.Size = new System.Drawing.Size(95, 24);
            this.webBrowser1.TabIndex = 26;
            // 
            // pictureBoxTwitter
            // 
            this.pictureBoxTwitter.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxTwitter.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBoxTwitter.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBoxTwitter.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxTwitter.Image")));
            this.pictureBoxTwitter.InitialImage = ((System.Drawing.Image)(resources.GetObject("pictureBoxTwitter.InitialImage")));
            this.pictureBoxTwitter.Location = new System.Drawing.Point(471, 11);
            this.pictureBoxTwitter.Name = "pictureBoxTwitter";
            this.pictureBoxTwitter.Size = new System.Drawing.Size(20, 20);
            this.pictureBoxTwitter.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxTwitter.TabIndex = 27;
            this.pictureBoxTwitter.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBoxTwitter, "Share on Twitter");
            this.pictureBoxTwitter.Click += new System.EventHandler(this.pictureBoxTwitter_Click);
            // 
            // pictureBoxAddThis
            // 
            this.pictureBoxAddThis.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxAddThis.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBoxAddThis.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBoxAddThis.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxAddThis.Image")));
            this.pictureBoxAddThis.InitialImage = ((System.Drawing.Image)(resources.GetObject("pictureBoxAddThis.InitialImage")));
            this.pictureBoxAddThis.Location = new System.Drawing.Point(537, 11);
            this.pictureBoxAddThis.Name = "pictureBoxAddThis";
            this.pictureBoxAddThis.Size = new System.Drawing.Size(20, 20);
            this.pictureBoxAddThis.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxAddThis.TabIndex = 27;
            this.pictureBoxAddThis.TabStop = false;
            this.toolTip1.SetToolTip(this.pictureBoxAddThis, "More Sharing options");
            this.pictureBoxAddThis.Click += new System.EventHandler(this.pictureBoxAddThis_Click);
            // 
            // toolTip1
            // 
            this.toolTip1.BackColor = System.Drawing.SystemColors.HighlightText;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold);
            this.label1.ForeColor = System.Drawing.Color.Blue;
            this.label1.Location = new System.Drawing.Point(401, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(44, 15);
            this.label1.TabIndex = 28;
            this.label1.Text = "Share:";
            // 
            // YouTubeMoviePanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Lavender;
            this.BackgroundImage = global::SolvaRex.Properties.Resources.Panel_YouTubel_BG;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.comboBoxPlaylistPosition);
            this.Controls.Add(this.pictureBoxAddThis);
            this.Controls.Add(this.pictureBoxTwitter);
            this.Controls.Add(this.labelYouTubeLink);
            this.Controls.Add(this.pictureBoxYouTubeShare);
            this.Controls.Add(this.linkLabelUpdateDetails);
            this.Controls.Add(this.webBrowser1);
            this.Controls.Add(this.checkBoxSelectMovie);
            this.Controls.Add(this.linkRemove);
            this.Controls.Add(this.buttonThumbnails);
            this.Controls.Add(this.labelPlaylist);
            this.Controls.Add(this.labelPlaylistPosition);
            this.DoubleBuffered = true;
            this.Name = "YouTubeMoviePanel";
            this.Size = new System.Drawing.Size(650, 110);
            this.contextMenuMovieOptions.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxYouTubeShare)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxTwitter)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxAddThis)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Timer timer1;
        public System.Windows.Forms.LinkLabel linkRemove;
        public System.Windows.Forms.CheckBox checkBoxSelectMovie;
        public System.Windows.Forms.Label labelYouTubeLink;
        public System.Windows.Forms.Label labelPlaylist;
        public System.Windows.Forms.Button buttonThumbnails;
        private System.Windows.Forms.ContextMenuStrip contextMenuMovieOptions;
        private System.Windows.Forms.ToolStripMenuItem copyLinkToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem shareWithYourContactsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem twitterToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addMovieToPlaylistToolStripMenuItem;
        private System.Windows.Forms.LinkLabel linkLabelUpdateDetails;
        private System.Windows.Forms.ToolStripMenuItem updateVideoDetailsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteFromYouTubeToolStripMenuItem;
        public System.Windows.Forms.Label labelPlaylistPosition;
        private System.Windows.Forms.ComboBox comboBoxPlaylistPosition;
        private System.Windows.Forms.PictureBox pictureBoxYouTubeShare;
        private System.Windows.Forms.WebBrowser webBrowser1;
        private System.Windows.Forms.PictureBox pictureBoxTwitter;
        private System.Windows.Forms.PictureBox pictureBoxAddThis;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Label label1;
    }
}
