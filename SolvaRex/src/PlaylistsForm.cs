/*
 * Borderless dialog where the user ticks playlists to add one video to. The constructor asks
 * TubeMgr for the user's playlists, passing a callback that fills the checked list. Add stores the
 * video ID in ID[0] and the ticked names in playlists, which the caller reads after the form
 * closes with OK; Cancel closes it with DialogResult.Cancel.
 */
using System.Windows.Forms;

namespace SolvaRex
{
    public class PlaylistsForm : Form
    {
        #region Designer Variables
        private System.ComponentModel.IContainer components = null;
        private Panel panelAddToPlaylist;
        private Label label1;
        private CheckedListBox checkedListBoxPlaylists;
        private LinkLabel linkLabel2;
        private Button buttonAddToPlaylist;
        private Label label2;
        #endregion
        /// <summary>
        /// Single-element array; ID[0] is set to the video ID only when Add is clicked.
        /// </summary>
        public string[] ID = new string[1];
        private string VidIDtoAdd;

        /// <summary>
        /// Stays null unless at least one playlist is ticked when Add is clicked.
        /// </summary>
        public string[] playlists;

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
            this.panelAddToPlaylist = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.checkedListBoxPlaylists = new System.Windows.Forms.CheckedListBox();
            this.linkLabel2 = new System.Windows.Forms.LinkLabel();
            this.buttonAddToPlaylist = new System.Windows.Forms.Button();
            this.panelAddToPlaylist.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelAddToPlaylist
            // 
            this.panelAddToPlaylist.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(234)))), ((int)(((byte)(234)))));
            this.panelAddToPlaylist.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelAddToPlaylist.Controls.Add(this.label2);
            this.panelAddToPlaylist.Controls.Add(this.label1);
            this.panelAddToPlaylist.Controls.Add(this.checkedListBoxPlaylists);
            this.panelAddToPlaylist.Controls.Add(this.linkLabel2);
            this.panelAddToPlaylist.Controls.Add(this.buttonAddToPlaylist);
            this.panelAddToPlaylist.Location = new System.Drawing.Point(0, 0);
            this.panelAddToPlaylist.Name = "panelAddToPlaylist";
            this.panelAddToPlaylist.Size = new System.Drawing.Size(286, 145);
            this.panelAddToPlaylist.TabIndex = 31;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Arial", 8F, System.Drawing.FontStyle.Bold);
            this.label2.Location = new System.Drawing.Point(115, 8);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(164, 14);
            this.label2.TabIndex = 34;
            this.label2.Text = "(*multiple selection allowed)";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Arial", 9F);
            this.label1.Location = new System.Drawing.Point(10, 7);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(99, 15);
            this.label1.TabIndex = 33;
            this.label1.Text = "Add this video to:";
            // 
            // checkedListBoxPlaylists
            // 
            this.checkedListBoxPlaylists.CheckOnClick = true;
            this.checkedListBoxPlaylists.Font = new System.Drawing.Font("Arial", 9F);
            this.checkedListBoxPlaylists.FormattingEnabled = true;
            this.checkedListBoxPlaylists.Location = new System.Drawing.Point(10, 25);
            this.checkedListBoxPlaylists.Name = "checkedListBoxPlaylists";
            this.checkedListBoxPlaylists.ScrollAlwaysVisible = true;
            this.checkedListBoxPlaylists.Size = new System.Drawing.Size(265, 68);
            this.checkedListBoxPlaylists.TabIndex = 32;
            // 
            // linkLabel2
            // 
            this.linkLabel2.ActiveLinkColor = System.Drawing.Color.Blue;
            this.linkLabel2.AutoSize = true;
            this.linkLabel2.Font = new System.Drawing.Font("Arial", 10F);
            this.linkLabel2.Location = new System.Drawing.Point(91, 115);
            this.linkLabel2.Name = "linkLabel2";
            this.linkLabel2.Size = new System.Drawing.Size(52, 16);
            this.linkLabel2.TabIndex = 31;
            this.linkLabel2.TabStop = true;
            this.linkLabel2.Text = "Cancel";
            this.linkLabel2.VisitedLinkColor = System.Drawing.Color.Blue;
            this.linkLabel2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel2_LinkClicked);
            // 
            // buttonAddToPlaylist
            // 
            this.buttonAddToPlaylist.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonAddToPlaylist.Font = new System.Drawing.Font("Arial", 10F);
            this.buttonAddToPlaylist.Location = new System.Drawing.Point(10, 110);
            this.buttonAddToPlaylist.Name = "buttonAddToPlaylist";
            this.buttonAddToPlaylist.Size = new System.Drawing.Size(75, 26);
            this.buttonAddToPlaylist.TabIndex = 30;
            this.buttonAddToPlaylist.Text = "Add";
            this.buttonAddToPlaylist.UseVisualStyleBackColor = true;
            this.buttonAddToPlaylist.Click += new System.EventHandler(this.buttonAddToPlaylist_Click);
            // 
            // PlaylistsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(286, 145);
            this.Controls.Add(this.panelAddToPlaylist);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "PlaylistsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "PlaylistsForm";
            this.panelAddToPlaylist.ResumeLayout(false);
            this.panelAddToPlaylist.PerformLayout();
            this.ResumeLayout(false);

        }
        public PlaylistsForm(string VidIDtoAdd)
        {
            InitializeComponent();
            this.VidIDtoAdd = VidIDtoAdd;

            //Call update playlists;
            TubeMgr.getPlaylists(new TubeMgr.notifyUserPlaylists(callbackGetPlaylistsString));

        }

        #region Safe Calls

        private delegate void safelyCallbackGetPlaylistsString(string[] playlists);

        #endregion
        #region Callbacks

        /// <summary>
        /// The callback may arrive off the UI thread, in which case it re-invokes itself on the
        /// form's thread before touching the list. A null result leaves the current items in place.
        /// </summary>
        private void callbackGetPlaylistsString(string[] playlists)
        {
            if (this.InvokeRequired)
            {
                safelyCallbackGetPlaylistsString d = new safelyCallbackGetPlaylistsString(callbackGetPlaylistsString);
                this.Invoke(d, new object[] { playlists });
            }
            else
            {
                if (playlists != null)
                {
                    checkedListBoxPlaylists.Items.Clear();
                    checkedListBoxPlaylists.Items.AddRange(playlists);
                }
            }
        }

        #endregion
        #region UI events
        private void linkLabel2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// The button's DialogResult is OK, so closing here returns OK even when nothing was
        /// ticked; playlists then stays null.
        /// </summary>
        private void buttonAddToPlaylist_Click(object sender, System.EventArgs e)
        {
            System.Collections.ArrayList arr = new System.Collections.ArrayList();

            ID[0] = VidIDtoAdd;
            for (int i = 0; i < checkedListBoxPlaylists.CheckedItems.Count; i++)
            {
                arr.Add(checkedListBoxPlaylists.CheckedItems[i].ToString());
            }

            if (arr.Count > 0)
            {
                playlists = (string[])arr.ToArray(typeof(string));
            }
            this.Close();
        }
        #endregion
    }
}
