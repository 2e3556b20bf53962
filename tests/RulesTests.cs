using System.Collections;
using System.IO;
using System.Windows.Forms;
using SolvaRex;
using Xunit;

/// <summary>The rules that uploads rest on: the queue's order and account locks, the quota, the tags.</summary>
public class RulesTests
{
    static MovieParams Movie(string username, int bytes = 0)
    {
        // The byte count is in the name, so two videos of one account get different paths. The
        // size sets the queue order.
        string path = Path.Combine(Common.TempDir(), username + bytes + ".mp4");
        File.WriteAllBytes(path, new byte[bytes]);
        var movie = new MovieParams { OriginalFileFullPath = path, moviePanel = new MoviePanel(path, false) };
        movie.moviePanel.MyUsername = username;
        return movie;
    }

    [Fact]
    public void The_queue_keeps_the_smallest_first_and_skips_locked_accounts_until_released()
    {
        var queue = new MoviePriorityQueue();
        MovieParams big = Movie("alice", 300), small = Movie("alice", 100), bobs = Movie("bob", 200);
        queue.push(big);
        queue.push(small);
        queue.push(bobs);

        // pop skips a locked account. IsEmpty is then true, while Count still counts alice's two
        // videos.
        queue.Lock("alice");
        Assert.Same(bobs, queue.pop());
        Assert.True(queue.IsEmpty);
        Assert.Equal(2, queue.Count);

        MovieParams again = Movie("bob", 500);
        // pushToStart goes first even though it is the largest video.
        queue.pushToStart(again);
        Assert.Same(again, queue.pop());

        queue.Release("alice");
        Assert.Same(small, queue.pop());
        // Removal goes by file path.
        queue.remove(big.OriginalFileFullPath);
        Assert.True(queue.IsEmpty);
    }

    [Fact]
    public void The_hundredth_upload_of_an_account_locks_its_queued_uploads_and_is_saved()
    {
        var manager = new UploadQueueMgr();
        var queue = new MoviePriorityQueue();
        var quickForm = new QuickForm();
        Common.Set(manager, "myQuickForm", quickForm);
        Common.Set(manager, "UploadJobQueue", queue);
        queue.pushToEnd(Movie("carol"));

        // 99 uploads leave carol's videos in the queue; the 100th locks them.
        for (int i = 0; i < 99; i++)
            Common.Call(manager, "VideoUploadQuotaCalc", "carol");
        Assert.False(queue.IsEmpty);

        Common.Call(manager, "VideoUploadQuotaCalc", "carol");
        Assert.True(queue.IsEmpty);
        Assert.Contains("carol", Common.Child(quickForm, "labelQuota").Text);
        // The saved line starts "account count"; another value follows.
        Assert.StartsWith("carol 100 ", FileEncryptor.Read("100Quotalimit.dat")[0]);
    }

    [Theory]
    [InlineData(100)]
    [InlineData(101)]
    public void A_restored_account_at_or_over_the_limit_has_its_queued_uploads_locked(int saved)
    {
        var manager = new UploadQueueMgr();
        var queue = new MoviePriorityQueue();
        Common.Set(manager, "myQuickForm", new QuickForm());
        Common.Set(manager, "UploadJobQueue", queue);
        queue.pushToEnd(Movie("dave"));

        // As init restores a saved "dave <saved> <expiry>" line.
        Common.Call(manager, "VideoUploadQuotaCalc", "dave", saved - 1, 10000000.0);
        Assert.True(queue.IsEmpty);
    }

    [Theory]
    [InlineData("sea \"blue sky\" a,b;c.d  holiday", "sea,holiday,\"blue sky\",")]
    [InlineData("\"open quote tag", "\"open quote tag\",")]
    [InlineData("\"\" x abcdefghijabcdefghijabcdefghij", "")]
    public void Tags_keep_words_and_quoted_phrases_of_the_allowed_lengths(string typed, string kept)
    {
        var panel = new MoviePanelExtanded("clip.mp4");
        ((RichTextBox)Common.Get(panel, "richTextTags")).Text = typed;
        // Tags are parsed only when the box is left.
        Common.Call(panel, "richTextTags_Leave", panel, System.EventArgs.Empty);
        Assert.Equal(kept, panel.Tags);
    }
}
