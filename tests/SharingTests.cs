using System;
using System.Collections;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Google.GData.YouTube;
using Google.YouTube;
using SolvaRex;
using TwitterVB2;
using Xunit;

/// <summary>Contacts, sharing, tweets, playlists and the auto-send of new videos, against the stand-in server.</summary>
public class SharingTests
{
    const string Api = "https://gdata.youtube.com/feeds/api/users/";

    /// <summary>Signs the main user in, as LoginForm does, with no contacts left from before.</summary>
    static TubeMgr SignIn(string user)
    {
        var tube = new TubeMgr();
        Assert.True(TubeMgr.login(user, user + "-pass"));
        ConfigManager.MainUsername = user;
        ConfigManager.MainPassword = user + "-pass";
        var removed = new ManualResetEvent(false);
        // A copy is passed, since Contact.Contacts empties as the contacts go.
        Contact.RemoveContacts(new ArrayList(Contact.Contacts), () => removed.Set());
        Assert.True(removed.WaitOne(30000));
        return tube;
    }

    static string Add(Contact contact)
    {
        // The answer may come on another thread; TryTake waits up to 30 seconds for it.
        var answer = new BlockingCollection<string>();
        contact.AddContact((type, status) => answer.Add(type + " " + status));
        string result;
        Assert.True(answer.TryTake(out result, 30000));
        return result;
    }

    static string Upload(TubeMgr tube)
    {
        var finished = new BlockingCollection<string>();
        // Only the Finished message is kept. Its text is the new video's id.
        tube.notifyCallback = msg => { if (msg.Type == TubeMsg.MsgType.Finished) finished.Add(msg.Text); };
        tube.HttpUpload(Common.Video("share.mp4"), "Share me", "", "People", "", true, false);
        string id;
        Assert.True(finished.TryTake(out id, 60000));
        return id;
    }

    /// <summary>The user's inbox messages, read through the GData library.</summary>
    static string[] Inbox(string user)
    {
        // Each account's password is its name plus "-pass", as SignIn uses.
        var request = new YouTubeRequest(new YouTubeRequestSettings("tests", "", "", user, user + "-pass"));
        return request.Service.GetMessages(new YouTubeQuery(Api + user + "/inbox")).Entries.Select(entry => entry.Summary.Text).ToArray();
    }

    [Fact]
    public void Contacts_are_added_checked_given_auto_send_and_removed()
    {
        SignIn("alice");
        // "Bob" is stored as "bob", and an unknown user gives False.
        Assert.Equal("YouTube True", Add(new Contact("Bob", Contact.Types.YouTube, false, "")));
        Assert.Equal("YouTube False", Add(new Contact("nobody", Contact.Types.YouTube, false, "")));
        // Twitter data is token?secret. A wrong secret gives "Error False" rather than "Twitter
        // False".
        Assert.Equal("Twitter True", Add(new Contact("bobtweets", Contact.Types.Twitter, false, "1002-bobtoken?bob-token-secret")));
        Assert.Equal("Error False", Add(new Contact("mallory", Contact.Types.Twitter, false, "1002-bobtoken?wrong")));
        Assert.Equal("Email True", Add(new Contact("carol@mail.example", Contact.Types.Email, false, "")));
        // Only YouTube contacts reach getContacts.
        Assert.Equal(new[] { "bob" }, TubeMgr.getContacts());

        Contact bob = Contact.Contacts.Single(c => c.Name == "bob");
        bob.AutoSend = true;
        Assert.True(bob.SetAutoSend());
        // Every contact was added with auto send off; only bob's was changed.
        Assert.Equal(new[] { "bob YouTube True", "bobtweets Twitter False", "carol@mail.example Email False" },
                     Contact.Contacts.Select(c => c.Name + " " + c.Type + " " + c.AutoSend).OrderBy(s => s));

        var removed = new ManualResetEvent(false);
        Contact.RemoveContacts(new ArrayList(Contact.Contacts), () => removed.Set());
        Assert.True(removed.WaitOne(30000));
        Assert.Empty(Contact.Contacts);
        Assert.Empty(TubeMgr.getContacts());
    }

    [Fact]
    public void Contacts_of_a_type_are_read_while_another_thread_saves_a_change()
    {
        SignIn("alice");
        var mail = new Contact("carol@mail.example", Contact.Types.Email, false, "");
        Assert.Equal("Email True", Add(mail));
        // 1000 toggles, an even number, end where they started. Reading meanwhile must neither
        // throw nor lose the contact.
        var toggling = new Thread(() => { for (int i = 0; i < 1000; i++) { mail.AutoSend = !mail.AutoSend; mail.SetAutoSend(); } });
        toggling.Start();
        while (toggling.IsAlive)
            Contact.GetByType(Contact.Types.Email);
        Assert.Contains("carol@mail.example", Contact.GetByType(Contact.Types.Email).Select(c => c.Name));
    }

    [Fact]
    public void A_video_is_shared_with_the_chosen_contacts_inboxes()
    {
        TubeMgr tube = SignIn("bob");
        Assert.Equal("YouTube True", Add(new Contact("alice", Contact.Types.YouTube, false, "")));
        string id = Upload(tube);
        string note = "Look " + Guid.NewGuid();

        // Only YouTube contacts are offered as checkboxes.
        var form = new InboxForm(id, null, "Share me");
        InboxPanel panel = form.Controls.OfType<InboxPanel>().Single();
        Assert.Equal(new[] { "alice" }, Common.Child(panel, "panelContacts").Controls.OfType<CheckBox>().Select(c => c.Text));
        ((CheckBox)Common.Child(panel, "checkBoxSelectAll")).Checked = true;
        // Setting Checked does not raise the mouse handler, so it is called directly.
        Common.Call(panel, "checkBoxSelectAll_MouseClick", panel, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
        Common.Child(panel, "richTextBoxMessage").Text = note;
        Common.Call(panel, "linkLabelSend_LinkClicked", panel, new LinkLabelLinkClickedEventArgs(null));

        Assert.True(form.IsDisposed);
        // The message arrives with "\nSent to you by SolvaRex" after the typed note.
        Assert.True(Common.Eventually(() => Inbox("alice").Contains(note + "\nSent to you by SolvaRex")));
    }

    [Fact]
    public void A_tweet_goes_through_a_twitter_contact_and_a_refusal_is_shown()
    {
        SignIn("alice");
        // With no Twitter contact, the panel says to add one.
        Assert.Contains("add one in the Contacts view", Common.Child(new TwitterPanel("vid1", false), "labelStatus").Text);
        Assert.Equal("Twitter True", Add(new Contact("alicetweets", Contact.Types.Twitter, false, "1001-alicetoken?alice-token-secret")));

        string tweet = "Tweet " + Guid.NewGuid();
        // The second send of the same text is refused as a duplicate. The panel then stays open
        // and shows the server's reason.
        for (int i = 0; i < 2; i++)
        {
            // true marks the id as a playlist, which sets the playlist wording.
            var twitter = new TwitterPanel("PL1", true);
            Assert.Equal("My new YouTube playlist: PL1 via @SolvaRex", Common.Child(twitter, "textBoxMessage").Text);
            Common.Child(twitter, "textBoxMessage").Text = tweet;
            Common.Call(twitter, "buttonTweet_Click", twitter, EventArgs.Empty);
            if (i == 0)
                Assert.True(twitter.IsDisposed);
            else
                Assert.Equal("Twitter refused the tweet: Status is a duplicate.", Common.Child(twitter, "labelStatus").Text);
        }
    }

    [Fact]
    public void A_new_video_is_sent_to_each_auto_send_contact()
    {
        TubeMgr tube = SignIn("alice");
        var bob = new Contact("bob", Contact.Types.YouTube, true, "");
        var tweets = new Contact("bobtweets", Contact.Types.Twitter, true, "1002-bobtoken?bob-token-secret");
        Assert.Equal("YouTube True", Add(bob));
        Assert.Equal("Twitter True", Add(tweets));
        string id = Upload(tube);
        string title = "Auto " + Guid.NewGuid();

        // Making the panel is enough to send the video to every auto-send contact.
        new YouTubeMoviePanel(title, id);

        Assert.True(Common.Eventually(() => Inbox("bob").Any(message => message.Contains(title + ": " + ConfigManager.YouTubeURL + id))));
        var twitter = new TwitterAPI();
        twitter.AuthenticateWith(TwitterPanel.ConsumerKey, TwitterPanel.ConsumerSecret, "1002-bobtoken", "bob-token-secret");
        // A duplicate refusal of the exact text, with its double space, proves the panel posted
        // it.
        Exception duplicate = Record.Exception(() => twitter.Update("My new YouTube Movie: " + title + "  http://youtu.be/" + id + " via @SolvaRex"));
        Assert.Contains("Status is a duplicate.", duplicate.Message);
    }

    [Fact]
    public void A_playlist_is_made_of_the_checked_videos_in_their_order_and_takes_at_most_200()
    {
        TubeMgr tube = SignIn("alice");
        // The counter is static, so it is reset before adding panels.
        YouTubeMoviePanel.PlaylistCounter = 0; // no panel yet, as at a start
        var quickForm = new QuickForm();
        var videos = new YouTubeMoviePanel[3];
        for (int i = 0; i < 3; i++)
        {
            videos[i] = new YouTubeMoviePanel("Part " + i + "CRASH_MANAGER_PATCH", Upload(tube));
            // Panels get positions 1, 2, 3 in the order they are added.
            Common.Call(quickForm, "AddTubePanel", videos[i]);
        }
        Assert.Equal(new[] { 1, 2, 3 }, videos.Select(v => v.PlaylistPosition));

        // Moving the third video to position 1 shifts the others down: 1,2,3 becomes 2,3,1.
        videos[2].notifyNewPlaylistPositionCallback(3, 1);
        Assert.Equal(new[] { 2, 3, 1 }, videos.Select(v => v.PlaylistPosition));
        // An unchecked video gets 0, and the rest close the gap: 2,3,1 becomes 0,2,1.
        videos[0].checkBoxSelectMovie.Checked = false;
        Assert.Equal(new[] { 0, 2, 1 }, videos.Select(v => v.PlaylistPosition));

        string title = "Trip " + Guid.NewGuid();
        Common.Child(quickForm, "textBoxPlaylistTitle").Text = title;
        Common.Call(quickForm, "buttonCreatePlaylist_Click", quickForm, EventArgs.Empty);
        // The playlist is made in the background, so this polls for up to 120 seconds.
        Assert.True(Common.Eventually(() => Common.Child(quickForm, "panelUploaded").Controls.OfType<YouTubeMoviePanel>().Any(p => p.IsPlaylist), 120));
        YouTubeMoviePanel playlist = Common.Child(quickForm, "panelUploaded").Controls.OfType<YouTubeMoviePanel>().Single(p => p.IsPlaylist);
        // The playlist panel takes the id of the video at position 1.
        Assert.Equal(videos[2].vidID, playlist.vidID);

        // A playlist panel offers no delete, and unchecking its box moves no video.
        Common.Call(playlist, "contextMenuMovieOptions_Opening", playlist, new CancelEventArgs());
        Assert.False(((ToolStripItem)Common.Get(playlist, "deleteFromYouTubeToolStripMenuItem")).Available);
        playlist.checkBoxSelectMovie.Checked = false;
        Assert.Equal(new[] { 0, 2, 1 }, videos.Select(v => v.PlaylistPosition));

        var answers = new BlockingCollection<string>();
        string answer;
        // The playlist holds 2 videos, so 199 more would make 201 and the request is refused. One
        // more makes 3, and success carries no text.
        TubeMgr.addToPlayList(new[] { title }, Enumerable.Repeat(videos[0].vidID, 199).ToArray(), (status, msg) => answers.Add(status + msg));
        Assert.True(answers.TryTake(out answer, 30000));
        Assert.Equal("FalseCan't add videos to " + title + ". A playlist can't hold more than 200 videos", answer);
        TubeMgr.addToPlayList(new[] { title }, new[] { videos[0].vidID }, (status, msg) => answers.Add(status + msg));
        Assert.True(answers.TryTake(out answer, 30000));
        Assert.Equal("True", answer);
    }

    [Fact]
    public void A_playlist_of_a_video_the_server_refuses_ends_in_the_failure_answer()
    {
        SignIn("alice");
        var answers = new BlockingCollection<bool>();
        TubeMgr.CreatePlaylist("Gone " + Guid.NewGuid(), "", new[] { "deletedvid1" }, (title, url, first, status) => answers.Add(status));
        bool answer;
        // The failure answer may come only after long retries, hence the 200-second wait.
        Assert.True(answers.TryTake(out answer, 200000));
        Assert.False(answer);
    }
}
