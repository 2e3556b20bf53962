/*
 * Shows one uploaded YouTube video or playlist as a row with a cycling thumbnail, a title link,
 * share buttons and, for checked single videos, a position picker. Each constructor queues the
 * panel for thumbnails and, unless its name carries the crash-manager marker, for auto-send. Two
 * static background threads shared by all panels serve these queues: one downloads three
 * thumbnails and hands them to the UI thread, and the other posts the new link to contacts marked
 * for auto-send through YouTube messages and Twitter. The static PlaylistCounter is raised and
 * lowered by the constructor, the check box and Remove, and sets how many positions each picker
 * offers. The owner must assign the notify callbacks, which Remove, delete, add-to-playlist and
 * position changes call.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Net;
using System.IO;
using System.Threading;

namespace SolvaRex
{
    public partial class YouTubeMoviePanel : UserControl
    {
        #region Variables

        //Threading
        static ArrayList ThumbnailsJobQueue = new ArrayList();
        /// <summary>
        /// ThumbnailsJobQueue above, this lock and the thread are static, so one worker serves
        /// every panel in the process; the queue is read and written only while this lock is held.
        /// </summary>
        static Object ThumbnailsThreadLocker = new object();
        /// <summary>
        /// Created unstarted; the first constructor starts it. A Thread can be started only once,
        /// hence the ThreadState check there.
        /// </summary>
        static Thread ThumbnailsThread = new Thread(Thread_GetThumbnails);

        /// <summary>
        /// Same pattern for auto-send: the queue is touched only under AutoSendThreadLocker, and
        /// the worker also re-appends a panel after a failed tweet.
        /// </summary>
        static ArrayList AutoSendJobQueue = new ArrayList();
        static Object AutoSendThreadLocker = new object();
        static Thread AutoSendThread = new Thread(Thread_AutoSend);
        
        //Notification
        //Notification to callback, that this YouTube Movie Panel is completed its job of getting thumbnails... etc.. and ready to be removed
        public delegate void notifyQuickForm(YouTubeMoviePanel TubePanel);
        /// <summary>
        /// Remove and a successful delete invoke this directly without a null check, so the owner
        /// must assign it before those actions can be used.
        /// </summary>
        public notifyQuickForm notifyPanelToRemoveCallback;
        //Notification to callback, that the playlist position of this YouTube Movie Panel has changed
        public delegate void notifyQuickFormPlaylistPosition(int origPos, int newPos);
        /// <summary>
        /// Called from the Add video to playlist menu item; like the other callbacks, it must be
        /// set before use.
        /// </summary>
        public notifyQuickForm notifyAddMeToPlaylistCallback;
        public notifyQuickForm notifyRemoveFromPlaylistCallback;
        /// <summary>
        /// Receives the panel's current position first and the newly chosen one second, after the
        /// combo has been set back to the current position; see
        /// comboBoxPlaylistPosition_DropDownClosed.
        /// </summary>
        public notifyQuickFormPlaylistPosition notifyNewPlaylistPositionCallback;

        // Vars
        public string vidID;
        /// <summary>
        /// Null for single videos. For playlists it holds the first space-separated token of the
        /// constructor's vidID and is used as the link itself. IsPlaylist tests only this field.
        /// </summary>
        public string PlaylistID;
        /// <summary>
        /// Position saved when the drop-down opens and compared when it closes.
        /// </summary>
        private int tempPosition;
        /// <summary>
        /// Shared by all panels: the count of checked single-video panels. It is raised in the
        /// constructor and when the box is checked, and lowered on uncheck and on Remove of a
        /// checked video. Each picker offers positions 1 to this value.
        /// </summary>
        public static int PlaylistCounter = 0;
        /// <summary>
        /// Three slots filled by GetThumbnails from 1.jpg, 2.jpg and 3.jpg. Until then they are
        /// null, so hovering early shows no image.
        /// </summary>
        private Image[] thumbnails = new Image[3];
        private int currentThumbnail = 0;

        /// <summary>
        /// Auto-send contacts of each type, counted once by CountAutoSendContacts in the
        /// constructor. They stay zero for marker-tagged panels, which return before the count.
        /// </summary>
        public int AutoSendYouTubeCounter = 0;
        public int AutoSendEmailCounter = 0;
        public int AutoSendTwitterCounter = 0;
        /// <summary>
        /// Failed Twitter passes for this panel, capped at 5 by Thread_AutoSend. A nonzero value
        /// also keeps YouTube messages from being sent again on retried passes.
        /// </summary>
        private int AutoSendTwitterRetry = 0;

        /// <summary>
        /// Set only by AddMoviePanel. The update and delete actions read its account fields, so
        /// they are offered only once it exists.
        /// </summary>
        public MovieDetailedForm movieDetailedForm = null;

        #endregion

        #region Properties

        public bool IsPlaylist
        {
            get
            {
                return (PlaylistID != null);
            }
        }

        public int PlaylistPosition
        {
            get
            {
                // SelectedIndex is -1 when nothing is chosen, so the position is 0 then; otherwise
                // it is 1-based, and index 2 gives 3.
                return comboBoxPlaylistPosition.SelectedIndex + 1;
            }
            set
            {
                // Rebuilds the items first so any value from 1 to PlaylistCounter is a valid
                // index. A value of 0 gives index -1, which clears the selection; a larger value
                // makes the combo throw ArgumentOutOfRangeException.
                CalculatePlaylistPosition();
                comboBoxPlaylistPosition.SelectedIndex = value - 1;
            }
        }

        #endregion

        #region Constructors/Destructors

        public YouTubeMoviePanel(string MovieName, string vidID)
        {
            InitializeComponent();
            bool NoUrlStart = false;

            // A name carrying the marker is shown without it, and the panel skips auto-send
            // queuing and contact counting entirely.
            if (MovieName.Contains("CRASH_MANAGER_PATCH"))
            {
                NoUrlStart = true;
                MovieName = MovieName.Replace("CRASH_MANAGER_PATCH", "");
            }

            // Defaults for a single video: the short link and the background colour passed to
            // ShareHtml. The playlist branch replaces both.
            string urlToGo = "http://youtu.be/" + vidID;
            string css = "DDE6F7";

            labelYouTubeLink.Text = MovieName;
            if (vidID.Contains("view_play_list"))
            {
                // A playlist arrives as two tokens split on a space: 'A B' gives PlaylistID A and
                // vidID B, and B is the video whose thumbnails are fetched. A value with no space
                // makes splittedArr[1] throw IndexOutOfRangeException.
                string[] splittedArr = vidID.Split(' ');
                PlaylistID = splittedArr[0];
                this.vidID = splittedArr[1];
                // Both labels start at the same point, so the title moves right by the Playlist:
                // label's width less 10 pixels.
                labelYouTubeLink.Location = new Point(labelYouTubeLink.Location.X + labelPlaylist.Width - 10, labelYouTubeLink.Location.Y);
                labelPlaylist.Visible = true;
                BackgroundImage = SolvaRex.Properties.Resources.Panel_Playlist_BG;
                // Playlists never take part in position ordering, so the picker stays hidden.
                labelPlaylistPosition.Visible = comboBoxPlaylistPosition.Visible = false;
                css = "A2B1CD";
                urlToGo = PlaylistID;
            }
            else
            {
                this.vidID = vidID;
                // The check box starts checked, so each new single video counts toward
                // PlaylistCounter and gets its picker built at once.
                PlaylistCounter++;
                CalculatePlaylistPosition();
            }
            // Writes a share page for this link; the embedded browser then shows that file from
            // the application data folder, under the name ShareHtml.GetHtml gives for the same
            // link.
            ShareHtml.Create(MovieName, urlToGo, css);
            webBrowser1.Navigate(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\SolvaRex\html\temp\" + ShareHtml.GetHtml(urlToGo) + ".html");

            // Only the first panel starts the static thread. As a background thread, it does not
            // keep the process alive.
            if (YouTubeMoviePanel.ThumbnailsThread.ThreadState == ThreadState.Unstarted)
            {
                YouTubeMoviePanel.ThumbnailsThread.Priority = ThreadPriority.Highest;
                YouTubeMoviePanel.ThumbnailsThread.IsBackground = true;
                YouTubeMoviePanel.ThumbnailsThread.Start();
            }
            
            // Appending under the lock and pulsing wakes the worker if it is blocked in its
            // endless wait on an empty queue.
            lock (ThumbnailsThreadLocker)
            {
                ThumbnailsJobQueue.Insert(ThumbnailsJobQueue.Count, this);
                Monitor.PulseAll(ThumbnailsThreadLocker);
            }
            #region AutoSend Thread

            if (NoUrlStart) return;

            if (YouTubeMoviePanel.AutoSendThread.ThreadState == ThreadState.Unstarted)
            {
                YouTubeMoviePanel.AutoSendThread.Priority = ThreadPriority.Highest;
                YouTubeMoviePanel.AutoSendThread.IsBackground = true;
                YouTubeMoviePanel.AutoSendThread.Start();
            }

            lock (AutoSendThreadLocker)
            {
                AutoSendJobQueue.Insert(AutoSendJobQueue.Count, this);
                Monitor.PulseAll(AutoSendThreadLocker);
            }
            #endregion

            // Uses the same condition the worker applies, so the counts match the contacts it
            // visits at the time of construction.
            CountAutoSendContacts();
        }

        #endregion

        #region Methods

        public void AddMoviePanel(MoviePanel ToClone)
        {
            // Builds the details form from the given movie panel with UpdateInYouTube set. This
            // form unlocks the update link and the update and delete menu items.
            movieDetailedForm = new MovieDetailedForm(ToClone);
            movieDetailedForm.UpdateInYouTube = true;
            linkLabelUpdateDetails.Visible = true;
        }

        private void CountAutoSendContacts()
        {
            // Playlists count when playlist sharing is on; any panel counts when video sharing is
            // on.
            if ((IsPlaylist && ConfigManager.AutoSharePlaylists) || (ConfigManager.AutoShareVideos))
            {
                Contact[] contacts = Contact.Contacts;
                for (int i = 0; i < contacts.Length; i++)
                {
                    if (contacts[i].AutoSend == true)
                    {
                        switch (contacts[i].Type)
                        {
                            case Contact.Types.YouTube:
                                AutoSendYouTubeCounter++;
                                break;
                            case Contact.Types.Email:
                                AutoSendEmailCounter++;
                                break;
                            case Contact.Types.Twitter:
                                AutoSendTwitterCounter++;
                                break;
                        }
                    }
                }
            }
        }

        #endregion

        #region Threads
        
        /// <summary>
        /// Runs for the life of the process on one static thread shared by every panel, so
        /// thumbnail fetches happen one panel at a time in queue order. A wait of -1 blocks until a
        /// constructor pulses the lock, and is taken only while the queue is empty: a panel queued
        /// before the thread waited (the first one, or one queued between passes) pulsed no one.
        /// Once a job has run, the wait drops to 400 ms so queued and retried panels are drained
        /// without a new pulse.
        /// </summary>
        private static void Thread_GetThumbnails()
        {
            int WaiterTimer = -1; // In milliseconds
            while (true)
            {
                lock (ThumbnailsThreadLocker)
                {
                    if (WaiterTimer != -1 || ThumbnailsJobQueue.Count == 0)
                        Monitor.Wait(ThumbnailsThreadLocker, WaiterTimer);
                    if (ThumbnailsJobQueue.Count > 0)
                    {
                        // Set before the job runs, so the next pass waits at most 400 ms; that
                        // wait is also the pause between retries of a failing panel.
                        WaiterTimer = 400;
                        YouTubeMoviePanel TubePanel = ThumbnailsJobQueue[0] as YouTubeMoviePanel;
                        ThumbnailsJobQueue.RemoveAt(0);
                        bool res = TubePanel.GetThumbnails();
                        // A failed panel goes to the back, behind any panels already waiting, and
                        // is tried again with no limit on attempts.
                        if (res == false)
                        {
                            // We failed to get the thumbnails, Let's retry...
                            ThumbnailsJobQueue.Insert(ThumbnailsJobQueue.Count, TubePanel);
                        }
                    }
                    else
                    {
                        // Only an empty queue returns the worker to the endless wait, which needs
                        // a new constructor's pulse to end.
                        WaiterTimer = -1;
                    }
                    Monitor.PulseAll(ThumbnailsThreadLocker);
                }
            }
        }

        private bool GetThumbnails()
        {
            // For each slot i, tries i+1.jpg under the thumbnails URL and this vidID, then
            // default.jpg. If both fail, the method returns false at once and the whole panel is
            // queued again, refetching slots already filled.
            for (int i = 0; i < thumbnails.Length; i++)
            {
                string url = ConfigManager.YouTubeThumbnailsURL + vidID + "/" + (i + 1) + ".jpg";
                Image thumbnail = getUrlImage(url);
                if (thumbnail == null)
                {
                    // Try the default thumbnail
                    url = ConfigManager.YouTubeThumbnailsURL + vidID + "/default.jpg";
                    thumbnail = getUrlImage(url);
                    if (thumbnail == null)
                    {
                        return false;
                    }
                    else thumbnails[i] = thumbnail;
                }
                else
                    thumbnails[i] = thumbnail;
            }

            // This runs on the thumbnails thread, which holds the queue's lock that the UI thread
            // may be waiting for, so the image goes to the panel's own thread without waiting. A
            // panel removed meanwhile has lost its handle, and needs no image.
            if (buttonThumbnails.InvokeRequired)
            {
                try
                {
                    buttonThumbnails.BeginInvoke(new MethodInvoker(delegate { buttonThumbnails.BackgroundImage = thumbnails[currentThumbnail]; }));
                }
                catch (InvalidOperationException)
                {
                }
            }
            else
                buttonThumbnails.BackgroundImage = thumbnails[currentThumbnail];
            // Reached only when all three slots hold an image.
            return true;
        }

        private static bool Twit(string username, string password, string msg)
        { 
                      
            try
            {
                // The contact's password field carries the access token and its secret joined by
                // '?', so 'a?b' gives a and b. Without a '?', tokens[1] throws, and the catch logs
                // it and returns false.
                string[] tokens = password.Split('?');
                string accessToken = tokens[0];
                string accessTokenSecret = tokens[1];

                TwitterVB2.TwitterAPI twitter = new TwitterVB2.TwitterAPI();
                // Authenticates with the application's consumer pair from TwitterPanel, then posts
                // msg as a status update.
                twitter.AuthenticateWith(TwitterPanel.ConsumerKey, TwitterPanel.ConsumerSecret, accessToken, accessTokenSecret);
                twitter.Update(msg);

                return true;
            }
            catch (Exception ex)
            {
                // Every failure, whether parsing or network, is logged to Twitter.txt and reported
                // as false so the worker can requeue the panel.
                DebugPrinter.write("Twitter.txt", ex.Message);
                return false;
            }
        }
        
        /// <summary>
        /// Static worker that posts each new panel to every auto-send contact. The starting wait of
        /// 0 lets the first pass check the queue at once; the endless wait is taken only while the
        /// queue is empty, since a panel queued between passes pulsed no one. Network calls run
        /// outside the lock, so constructors can enqueue while a post is in progress.
        /// </summary>
        private static void Thread_AutoSend()
        {
            int WaiterTimer = 0; // In milliseconds
            while (true)
            {
                YouTubeMoviePanel TubePanel = null;
                lock (AutoSendThreadLocker)
                {
                    if (WaiterTimer != -1 || AutoSendJobQueue.Count == 0)
                        Monitor.Wait(AutoSendThreadLocker, WaiterTimer);
                    if (AutoSendJobQueue.Count > 0)
                    {
                        TubePanel = AutoSendJobQueue[0] as YouTubeMoviePanel;
                        AutoSendJobQueue.RemoveAt(0);
                        // After a job the next wait is 200 ms, so queued panels drain one by one
                        // without new pulses.
                        WaiterTimer = 200;
                    }
                    else
                    {
                        WaiterTimer = -1;
                    }
                    Monitor.PulseAll(AutoSendThreadLocker);
                }
                if (TubePanel != null)
                {
                    // Checked when the job runs, not when it was queued, so a setting or contact
                    // change made in between applies.
                    if ((TubePanel.IsPlaylist && ConfigManager.AutoSharePlaylists) || (ConfigManager.AutoShareVideos))
                    {
                        Contact[] contacts = Contact.Contacts;
                        for (int i = 0; i < contacts.Length; i++)
                        {
                            if (contacts[i].AutoSend == true)
                            {
                                string txtToTweet = null;

                                switch (contacts[i].Type)
                                {
                                    case Contact.Types.YouTube:
                                         // Only the first pass sends YouTube messages; later
                                         // passes exist only for Twitter retries, when the counter
                                         // is nonzero.
                                         if (TubePanel.AutoSendTwitterRetry == 0)
                                         {
                                             if (TubePanel.IsPlaylist)
                                             {
                                                 txtToTweet = TubeMgr.Username + " want's the share a new YouTube playlist with you!\n" + TubePanel.labelYouTubeLink.Text + ": " + TubePanel.PlaylistID;
                                                 // Playlist messages carry PlaylistID as the link,
                                                 // and video messages carry the YouTube base URL plus
                                                 // vidID. Both pass vidID to sendMessages.
                                                 TubeMgr.sendMessages(contacts[i].Name, TubePanel.vidID, txtToTweet);
                                             }
                                             else
                                             {
                                                 txtToTweet = TubeMgr.Username + " want's the share a new YouTube movie with you!\n" + TubePanel.labelYouTubeLink.Text + ": " + ConfigManager.YouTubeURL + TubePanel.vidID;
                                                 TubeMgr.sendMessages(contacts[i].Name, TubePanel.vidID, txtToTweet);
                                             }
                                         }
                                        break;
                                    case Contact.Types.Email:
                                        break;
                                    case Contact.Types.Twitter:
                                            // The tweet uses the short youtu.be link for videos
                                            // and PlaylistID for playlists.
                                            if (TubePanel.IsPlaylist)
                                                txtToTweet = "My new YouTube playlist: " + TubePanel.labelYouTubeLink.Text + " " + TubePanel.PlaylistID + " via @SolvaRex";
                                            else
                                                txtToTweet = "My new YouTube Movie: " + TubePanel.labelYouTubeLink.Text + "  http://youtu.be/" + TubePanel.vidID + " via @SolvaRex";
                                        // Runs outside the lock; with several Twitter contacts,
                                        // each is posted to in turn.
                                        bool bRes = Twit(contacts[i].Name, contacts[i].Password, txtToTweet);
                                        if (bRes == false)
                                        {
                                            DebugPrinter.write("Twitter.txt", TubePanel.labelYouTubeLink.Text + " has Failed. return to queue...");
                                            DebugPrinter.write("Twitter.txt", "==========================================================");
                                            lock (AutoSendThreadLocker)
                                            {
                                                // The counter goes from 0 to 5, so a panel is
                                                // requeued at most five times and then dropped. The
                                                // 1000 ms value becomes the next pass's timeout.
                                                if (TubePanel.AutoSendTwitterRetry < 5)
                                                {
                                                    TubePanel.AutoSendTwitterRetry++;
                                                    AutoSendJobQueue.Insert(AutoSendJobQueue.Count, TubePanel);
                                                    WaiterTimer = 1000;
                                                }
                                                Monitor.PulseAll(AutoSendThreadLocker);
                                            }
                                        }
                                        break;
                                }                                
                            }
                        }
                    }
                }

            }
        }

        #endregion
        #region UI Events

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Cycles 0, 1, 2, 0 once a second while the pointer is over the thumbnail. The index
            // survives leaving, so the next hover continues where it stopped.
            currentThumbnail = (currentThumbnail + 1) % thumbnails.Length;
            buttonThumbnails.BackgroundImage = thumbnails[currentThumbnail];
        }

        private void buttonThumbnails_MouseEnter(object sender, EventArgs e)
        {
            timer1.Enabled = true;
            timer1.Start();
        }

        private void buttonThumbnails_MouseLeave(object sender, EventArgs e)
        {
            timer1.Stop();
        }

        private void buttonThumbnails_MouseClick(object sender, MouseEventArgs e)
        {
            // The title label shares this handler, so a right click on either opens the options
            // menu, and any other button opens the link.
            if (e.Button == MouseButtons.Right)
            {
                contextMenuMovieOptions.Show();
            }
            else
            {
                System.Diagnostics.ProcessStartInfo startInfo;
                // Playlist links are started as they are; video links are the YouTube base URL
                // plus vidID, opened by the shell's default handler.
                if (PlaylistID != null)
                    startInfo = new System.Diagnostics.ProcessStartInfo(PlaylistID);
                else
                    startInfo = new System.Diagnostics.ProcessStartInfo(ConfigManager.YouTubeURL + vidID);
                System.Diagnostics.Process.Start(startInfo);
            }
        }

        private void linkRemove_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Undoes the count only if this panel was counted, that is, a checked single video.
            if (checkBoxSelectMovie.Checked && !IsPlaylist)
                PlaylistCounter--;
            // Both callbacks are called unconditionally, so both must be set.
            notifyRemoveFromPlaylistCallback(this);
            notifyPanelToRemoveCallback(this);
        }

        private void pictureBoxYouTubeShare_Click(object sender, EventArgs e)
        {
            // Opens the contact share dialog modally with both IDs; PlaylistID is null for videos.
            InboxForm inboxForm = new InboxForm(vidID, PlaylistID, labelYouTubeLink.Text);
            inboxForm.ShowDialog();
        }

        private void copyLinkToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Same link rule as a left click on the thumbnail.
            if (IsPlaylist)
                Clipboard.SetText(PlaylistID);
            else
                Clipboard.SetText(ConfigManager.YouTubeURL + vidID);
            
        }

        private void shareWithYourContactsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            InboxForm inboxForm = new InboxForm(vidID, PlaylistID, labelYouTubeLink.Text);
            inboxForm.ShowDialog();
        }

        private void twitterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string strToSend = vidID;
            if (IsPlaylist)
                strToSend = PlaylistID;
            TwitterPanel Tform = new TwitterPanel(strToSend, IsPlaylist);
            Tform.StartPosition = FormStartPosition.Manual;
            // Places the dialog's bottom edge at the pointer: a pointer at (500, 400) and a height
            // of 200 put its top-left at (500, 200).
            Tform.Location = new Point(Cursor.Position.X, Cursor.Position.Y - Tform.Height);
            Tform.ShowDialog();

        }

        /// <summary>
        /// Downloads a URL into a standalone Bitmap, or returns null on any exception, which
        /// GetThumbnails reads as a miss.
        /// </summary>
        private Image getUrlImage(string psUrl)
        {
            WebResponse oWebResponse = null;
            Image currentPreview = null;
            try
            {
                // Webrequest object to get the thumbnail
                WebRequest oWebRequest = WebRequest.Create(psUrl);
                oWebResponse = oWebRequest.GetResponse();

                byte[] oBytes;
                Stream stream = oWebResponse.GetResponseStream();
                // At most 1,000,000 bytes are read; a longer body is cut off at that length.
                using (BinaryReader br = new BinaryReader(stream))
                {
                    // Read image bytes
                    oBytes = br.ReadBytes(1000000);
                    br.Close(); // Close current binary reader
                } // Close using - This will dispose the Binary reader

                // Close webresponse
                oWebResponse.Close();

                // Use memory stream on top of bytes array
                using (MemoryStream oImageStream = new MemoryStream(oBytes, 0, oBytes.Length))
                {
                    oImageStream.Write(oBytes, 0, oBytes.Length);
                    oImageStream.Position = 0;
                    // Return a copy of the image, which needs its stream no more
                    using (Image image = Image.FromStream(oImageStream, true))
                        currentPreview = new Bitmap(image);
                    oImageStream.Close(); // Close image stream // Used using
                } // Close using - This will dispose ImageStream object
            }
            catch (Exception)
            {
            }
            finally
            {
                // Closing again here covers a throw after GetResponse and before the explicit
                // close above.
                if (oWebResponse != null)
                    oWebResponse.Close();
            }
            return currentPreview;
        }

        private void addMovieToPlaylistToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The owner decides how to add the panel; the Opening handler hides this item on
            // playlist panels.
            notifyAddMeToPlaylistCallback(this);
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            twitterToolStripMenuItem_Click(null, null);
        }

        private void contextMenuMovieOptions_Opening(object sender, CancelEventArgs e)
        {
            // The update and delete items appear only after AddMoviePanel has supplied the details
            // form, which holds the account they use. The add item is hidden on playlist panels.
            updateVideoDetailsToolStripMenuItem.Visible = movieDetailedForm != null;
            deleteFromYouTubeToolStripMenuItem.Visible = movieDetailedForm != null;
            addMovieToPlaylistToolStripMenuItem.Visible = !labelPlaylist.Visible;

            // Asks for the account's playlists each time the menu opens; the reply decides whether
            // the add item is enabled.
            TubeMgr.getPlaylists(callbackGetPlaylistsString);
            
        }

        delegate void safelyCallbackGetPlaylistsString(string[] playlists);

        private void callbackGetPlaylistsString(string[] playlists)
        {
            // The reply may arrive on another thread, so it is re-sent to the UI thread with a
            // blocking Invoke before the menu is touched.
            if (this.InvokeRequired)
            {
                safelyCallbackGetPlaylistsString d = new safelyCallbackGetPlaylistsString(callbackGetPlaylistsString);
                this.Invoke(d, new object[] { playlists });
            }
            else
            {
                // A null reply disables the add item; any array, even an empty one, enables it.
                if (playlists == null) addMovieToPlaylistToolStripMenuItem.Enabled = false;
                else addMovieToPlaylistToolStripMenuItem.Enabled = true;
            }   
        }

        private void linkLabelUpdateDetails_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Assumes AddMoviePanel has run: the link and its menu twin are shown only then, and
            // movieDetailedForm is dereferenced here.
            DialogResult res = movieDetailedForm.ShowDialog();
            if (res == System.Windows.Forms.DialogResult.OK)
            {
                // Sends the edited fields and the form's own account to YouTube; the panel changes
                // only if the call reports success.
                bool res2 = TubeMgr.HttpUpdateVideo(vidID, movieDetailedForm.movieExtandedPanel.Title, movieDetailedForm.movieExtandedPanel.Description, movieDetailedForm.movieExtandedPanel.Category, movieDetailedForm.movieExtandedPanel.Tags, movieDetailedForm.movieExtandedPanel.Share, movieDetailedForm.movieExtandedPanel.Unlisted, movieDetailedForm.movieExtandedPanel.MyUsername, movieDetailedForm.movieExtandedPanel.MyPassword);
                if (res2)
                {
                    labelYouTubeLink.Text = movieDetailedForm.movieExtandedPanel.Title;
                    // After success the new title is shown, CrashManager is given the panel, and
                    // the share page is rebuilt for the video link with the single-video colour,
                    // so it carries the new title.
                    CrashManager.AddMovieYouTube(this);
                    ShareHtml.Create(labelYouTubeLink.Text, "http://youtu.be/" + vidID, "DDE6F7");
                    webBrowser1.Navigate(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\SolvaRex\html\temp\" + ShareHtml.GetHtml("http://youtu.be/" + vidID) + ".html");
                }
            }
        }

        private void updateVideoDetailsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            linkLabelUpdateDetails_LinkClicked(null, null);
        }

        private void deleteFromYouTubeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Confirms first. The delete uses the account held by the details form, and the panel
            // asks to be removed only after the service reports success.
            FormWarning f = new FormWarning("Permanently delete this video from YouTube?", false);
            f.StartPosition = FormStartPosition.CenterParent;
            DialogResult res = f.ShowDialog();
            if (res == System.Windows.Forms.DialogResult.OK)
            {
                if (TubeMgr.DeleteVideo(vidID, movieDetailedForm.movieExtandedPanel.MyUsername, movieDetailedForm.movieExtandedPanel.MyPassword))
                {
                    notifyPanelToRemoveCallback(this);
                }
            } 
        }

        /// <summary>
        /// While a single video's box is checked, its combo offers the positions 1 to
        /// PlaylistCounter, keeping the one selected.
        /// </summary>
        private void CalculatePlaylistPosition()
        {
            bool selected = checkBoxSelectMovie.Checked && !IsPlaylist;
            labelPlaylistPosition.Visible = comboBoxPlaylistPosition.Visible = selected;
            if (!selected)
                return;

            // The selection is kept across the rebuild only while still in range: index 2 survives
            // a counter of 3 but not of 2, where the combo is left with nothing selected.
            int selectedIndex = comboBoxPlaylistPosition.SelectedIndex;
            comboBoxPlaylistPosition.Items.Clear();
            for (int i = 1; i <= PlaylistCounter; i++)
                comboBoxPlaylistPosition.Items.Add(i);
            if (selectedIndex < comboBoxPlaylistPosition.Items.Count)
                comboBoxPlaylistPosition.SelectedIndex = selectedIndex;
        }

        private void comboBoxPlaylistPosition_MouseWheel(object sender, MouseEventArgs e)
        {
            ((HandledMouseEventArgs)e).Handled = true;
        }

        private void comboBoxPlaylistPosition_DropDown(object sender, EventArgs e)
        {
            // Saves the current position before the list is rebuilt, so DropDownClosed can tell
            // whether a new one was picked.
            tempPosition = PlaylistPosition;
            CalculatePlaylistPosition();
        }

        private void comboBoxPlaylistPosition_DropDownClosed(object sender, EventArgs e)
        {
            labelPlaylistPosition.Focus();
            if (tempPosition != PlaylistPosition)
            {
                // The picked position is read, then the combo is set back to the saved one and the
                // owner gets (saved, picked). For example, saved 3 and picked 1 sends (3, 1), and
                // the combo still shows 3.
                int origPosition = PlaylistPosition;
                PlaylistPosition = tempPosition;

                notifyNewPlaylistPositionCallback(PlaylistPosition, origPosition);
            }
        }

        private void checkBoxSelectMovie_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxSelectMovie.Checked)
            {
                // Counting comes first, so the recalculation offers one more position; position 0
                // then clears any old selection.
                if (!IsPlaylist)
                    PlaylistCounter++;
                PlaylistPosition = 0;
            }
            else
            {
                if (!IsPlaylist)
                    PlaylistCounter--;
                // Leaving the ordering also notifies the owner, as Remove does.
                notifyRemoveFromPlaylistCallback(this);
                comboBoxPlaylistPosition.Items.Clear();
                labelPlaylistPosition.Visible = comboBoxPlaylistPosition.Visible = false;
            }
            // Sets visibility on both paths: shown with fresh items when checked, hidden when
            // unchecked.
            CalculatePlaylistPosition();
        }
       
        private void pictureBoxTwitter_Click(object sender, EventArgs e)
        {
            twitterToolStripMenuItem_Click(null, null);
        }

        private void pictureBoxAddThis_Click(object sender, EventArgs e)
        {
            string username = "sampleuser";
            string url = "";
            // Same link rule as copying and opening the link.
            if (PlaylistID != null)
            {
                url = PlaylistID;
            }
            else
            {
                url = ConfigManager.YouTubeURL + vidID;
            }
            // Spaces become '+' and other reserved characters are escaped, so the title stays one
            // query value.
            string title = WebUtility.UrlEncode(labelYouTubeLink.Text);
                    
            // Opens the bookmarking page in the default handler, with the user name, link and
            // title as query values.
            System.Diagnostics.Process.Start("http://www.addthis.com/bookmark.php?username=" + username + "&url=" + url + "&title=" + title);
        }
        #endregion
    }
}
